namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class ListaSelectAux
    {
        public ListaSelectAux()
        {
        }

        /// <summary>
        /// One option of a fixed select list: the value sent back and the text shown.
        /// </summary>
        public ListaSelectAux(string valor, string descricao)
        {
            Valor = valor;
            Descricao = descricao;
        }

        public string Valor { get; set; }
        public string Descricao { get; set; }
    }
}
