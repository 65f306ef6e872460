/*
 * Groups a header model, lists of items, services, additional costs and attachments, and four
 * decimal totals. The lists start empty, and the totals start at zero; they are settable values
 * rather than sums computed from the lists.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class ServGarantiaClaraResponse
    {
        public SgClaraCapaModel? RennotiaSgCapa { get; set; }
        public List <SgClaraItensPecasModel> SgItensPecas { get; set; } = new List<SgClaraItensPecasModel>();
        public decimal ValorTotalSG { get; set; }
        public decimal ValorTotalPecas { get; set; }
        public decimal ValorTotalServicos { get; set; }
        public decimal ValorTotalCustosAdicionais { get; set; }
        public List <SgClaraServicosModel> SgServicos { get; set; } = new List<SgClaraServicosModel>();
        public List <SgClaraAdicionalModel> RennotiaSgAdicional { get; set; } = new List<SgClaraAdicionalModel>();
        public List <SgArquivoClaraModel> SgClaraArquivos { get; set; } = new List<SgArquivoClaraModel>();
        public string? NomeCliente {get; set;}


    }
}
