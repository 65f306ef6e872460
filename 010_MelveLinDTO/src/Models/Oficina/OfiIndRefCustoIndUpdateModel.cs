/*
 * Holds a cost record's new values plus the four identifying fields it had before, kept in the
 * Original* properties.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefCustoIndUpdateModel : OfiIndRefCustoIndModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalCusto { get; set; }

        /// <summary>
        /// This is the only constructor, so both arguments are always needed. Each identifying
        /// field is read from registroOriginal into Original* and from registroBase into the
        /// inherited property. For example, moving Custo from 10 to 20 gives OriginalCusto 10 and
        /// Custo 20. A null argument throws NullReferenceException.
        /// </summary>
        public OfiIndRefCustoIndUpdateModel(OfiIndRefCustoIndModel registroBase, OfiIndRefCustoIndBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalTipoTransacao = registroOriginal.TipoTransacao;
            TipoTransacao = registroBase.TipoTransacao;
            OriginalCusto = registroOriginal.Custo;
            Custo = registroBase.Custo;
            // The account, history and CalcularNoFechamento values come from registroBase only.
            ContaCreLcto = registroBase.ContaCreLcto;
            ContaDebLcto = registroBase.ContaDebLcto;
            HistoricoPadraoLcto = registroBase.HistoricoPadraoLcto;
            ContaCreFec = registroBase.ContaCreFec;
            ContaDebFec = registroBase.ContaDebFec;
            HistoricoPadraoFec = registroBase.HistoricoPadraoFec;
            CalcularNoFechamento = registroBase.CalcularNoFechamento;
        }
    }
}
