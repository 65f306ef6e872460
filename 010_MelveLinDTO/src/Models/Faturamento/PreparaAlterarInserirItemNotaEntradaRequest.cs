
/*
 * Adds Usuario, an optional Ordem, an ImprimirNota bool and five Ckb values held as nullable chars
 * to the FatMovimentoCapaBaseModel fields.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PreparaAlterarInserirItemNotaEntradaRequest : FatMovimentoCapaBaseModel
    {

        public int Usuario { get; set; }
        public char? CkbUsarBasePisCofinsInformada { get; set; }
        public char? CkbConferencia { get; set; }
        /// <summary>
        /// CkbUsarEsteVlrFrete, CkbCustoMedio and CkbAjusteEstorno also exist in
        /// VariaveisDinamicasItemNota.
        /// </summary>
        public char? CkbUsarEsteVlrFrete { get; set; }
        public bool ImprimirNota { get; set; }
        public int? Ordem { get; set; }
        public char? CkbCustoMedio { get; set; }
        public char? CkbAjusteEstorno { get; set; }

    }
}
