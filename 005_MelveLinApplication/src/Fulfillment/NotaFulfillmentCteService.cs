/*
 * Handles CT-e notes. ImportarNota ignores its arguments and returns an Ok response without
 * parsing, storing or logging anything.
 */
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.Enums;

namespace MelveLin.Application.Fulfillment
{
    public class NotaFulfillmentCteService : NotaFiscalFulfillmentServiceBase
    {
        public NotaFulfillmentCteService() : this(null) { }
        public NotaFulfillmentCteService(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // DescricaoContato is set here as in the other services, although ImportarNota never
            // uses it.
            DescricaoContato = EnumListaOperacoesFulfillment.NOTA_FULFILLMENT_CTE.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            return FulfillmentRespostaApi.Ok("Operação realizada com sucesso.");
        }
    }
}
