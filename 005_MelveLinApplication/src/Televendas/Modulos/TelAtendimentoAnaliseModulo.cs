/*
 * Backs the televendas attendance analysis tab: one call fills the salesperson list, another pages
 * through attendance rows, and a third returns totals, with the SQL for the last two built by one
 * shared OfiAtendimentoModulo instance.
 */
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Collections.Generic;

namespace MelveLin.Application.Televendas.Modulos
{
    public class TelAtendimentoAnaliseModulo : BaseModulo
    {
        readonly OfiAtendimentoModulo ofiAtendimentoModulo = new OfiAtendimentoModulo();

        public ObterPreparaAbaAnaliseModel ObterPreparaAbaAnalise(FatVendedorTelAtendimentoModel request) => new ObterPreparaAbaAnaliseModel
        {
            Vendedores = new FatVendedorModulo().ObterVendedoresTelevendas(request)
        };

        public SQLPaginacaoResultado<ProcurarAtendimentoResult> ObterAtendimentosPaginado(SQLPaginacaoRequest<TelAtendimentoAnaliseFiltroModel, TelAtendimentoAnaliseModel> request)
        {
            // Overwrites the caller's end date with UltimaHora of itself before the SQL is built,
            // so both the query and any later use of this request see the adjusted value.
            request.DadosAdicionais.DtaFim = request.DadosAdicionais.DtaFim.UltimaHora();

            return new SQLPaginacao()
                .SQLPaginationExecute<TelAtendimentoAnaliseFiltroModel, TelAtendimentoAnaliseModel, ProcurarAtendimentoResult>
                (request,
                ofiAtendimentoModulo.SqlAtendimentosClienteAutoshop(request.DadosAdicionais),
                true, "OA.CONTATO", false, null
                );
        }

        public IList<ObterTotaisAbaAnaliseModel> ObterAtendimentosTotais(TelAtendimentoAnaliseModel request)
        {
            // The same model supplies both the totals SQL and the parameter object that SQL is run
            // with.
            return DbContext.ObterLista<ObterTotaisAbaAnaliseModel>(
                ofiAtendimentoModulo.SqlTotaisAtendimentosClienteAutoshop(request),
                request);
        }
    }
}
