/*
 * Three small workshop parameter models. The first holds OS-opening limits: a warranty term and an
 * authorised amount, both nullable. The second holds per-category budget-blocking flags as
 * nullable chars. The third is a per-field visibility entry, listed under Permissoes in
 * OfiParametroResumidoAutoshopBaseModel.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiParametroModel
    {
        public int? PrazoGarantiaAberturaOs { get; set; }
        public decimal? ValorAutorizadoAberturaOs { get; set; }
    }

    public class OfiParametroAuxModel
    {
        public char? BloquearOrcamentoSPagamento { get; set; }
        public char? BloquearOrcamentoSPagamentoExt { get; set; }
        public char? BloquearOrcamentoSPagamentoRev { get; set; }
        public char? BloquearOrcamentoSPagamentoInt { get; set; }
        public char? BloquearOrcamentoSPagamentoGar { get; set; }
    }

    public class OfiVisibilidadeParametroModel
    {
        public string NomeCampo { get; set; }
        public bool Visivel { get; set; }
        public bool SomenteLeitura { get; set; }
    }
}
