using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using RestSharp;
using System;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Stock correction of one item in the current month: balances and demands recalculated,
        /// leaving out the transactions the branch's parts parameters mark as not moving stock.
        /// </summary>
        public AcertaEstoqueResponse AcertaEstoque(int empresa, int revenda, int usuario, int itemEstoque)
        {
            var dataInicial = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);

            return AcertaEstoque(empresa, revenda, usuario, $"{dataInicial}", $"{dataInicial.UltimoDia()}",
                true, true, true, true, PecParametroModulo.GetParametroTransacoesNaoMovimenta(empresa, revenda),
                false, false, false, false, itemEstoque);
        }

        /// <summary>
        /// Runs the stock correction (recalculation of the item balances of PEC_ITEM_REVENDA from
        /// the movements of the period) on the branch's integration service, posting an
        /// AcertaEstoqueModel; the reply carries the status and the per-item log lines. A reply
        /// with status 9 is the service's failure and is raised with its message.
        /// </summary>
        public AcertaEstoqueResponse AcertaEstoque(int empresa, int revenda, int usuario, string dataInicial, string dataFinal,
            bool mostraNegativo, bool comprometido, bool atualizaSaldos, bool atualizaDemandas,
            string transacoesDesconsiderar, bool combinadoComPisCofins, bool vendaFutura, bool entregaFutura, bool armazem,
            int itemEstoque = 0, bool todoEstoque = false)
        {
            var rota = new GerRevendaModulo(DbContext).GetRotaDms(empresa, revenda);

            var client = new RestClient(rota + "/wsIntegracaoPecas.exe/AcertaEstoque");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);

            var jsonParam = new AcertaEstoqueModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Usuario = usuario,
                LoginUsuario = "ADMIN",
                Espelhado = "N",
                HabilitaMonitor = "N",
                DataProcessamento = DateTime.Now.Date,
                DataInicial = dataInicial,
                DataFinal = dataFinal,
                MostraNegativo = mostraNegativo,
                Comprometido = comprometido,
                AtualizaSaldos = atualizaSaldos,
                AtualizaDemandas = atualizaDemandas,
                TransacoesDesconsiderar = transacoesDesconsiderar,
                CombinadoComPisCofins = combinadoComPisCofins,
                VendaFutura = vendaFutura,
                EntregaFutura = entregaFutura,
                Armazem = armazem,
                ItemEstoque = itemEstoque,
                TodoEstoque = todoEstoque
            };

            string jsonString = JsonConvert.SerializeObject(jsonParam, Formatting.None, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });
            request.AddJsonBody(jsonString);

            IRestResponse response = client.Execute(request);

            if (response.ResponseStatus != ResponseStatus.Completed)
            {
                throw new BeltaroException($"Falha ao executar o acerto de estoque: [{rota}/wsIntegracaoPecas.exe/AcertaEstoque]", response.ErrorMessage);
            }

            var retorno = JsonConvert.DeserializeObject<AcertaEstoqueResponse>(response.Content) ?? new AcertaEstoqueResponse();

            if (retorno.status == 9)
            {
                throw new BeltaroException(retorno.mensagem);
            }

            return retorno;
        }
    }
}
