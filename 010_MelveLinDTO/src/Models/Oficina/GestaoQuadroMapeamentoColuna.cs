namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One row definition of the board: the report type it belongs to, its level, whether it keeps the rows behind
    /// its totals, its display format, its Ordem key and its title.
    /// </summary>
    public class GestaoQuadroMapeamentoColuna
    {
        public GestaoQuadroMapeamentoColuna()
        { }

        public GestaoQuadroMapeamentoColuna(EnumGestaoQuadroMapeamentoTipoColuna tipo, int nivel, bool possuiItens, EnumGestaoQuadroMapeamentoFormatoColuna formato, EnumGestaoQuadroMapeamentoItemOrdem ordem, string titulo)
        {
            Tipo = tipo;
            Nivel = nivel;
            PossuiItens = possuiItens;
            Formato = formato;
            Ordem = ordem;
            Titulo = titulo;
        }

        public EnumGestaoQuadroMapeamentoTipoColuna Tipo { get; set; }
        public int Nivel { get; set; }
        public bool PossuiItens { get; set; }
        public EnumGestaoQuadroMapeamentoFormatoColuna Formato { get; set; }
        public EnumGestaoQuadroMapeamentoItemOrdem Ordem { get; set; }
        public string Titulo { get; set; }
    }
}
