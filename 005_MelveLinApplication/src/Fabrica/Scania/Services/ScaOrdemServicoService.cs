using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using RestSharp;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Digital Dealer calls for the work order (the DMS service order) of a pending
    /// SCA_OS_ENVIAR row: resource workorders/{workOrderId}, its appointment under
    /// workorders/{workOrderId}/appointment. The work order id is kept in
    /// SCA_OFI_ATENDIMENTO.WORKORDER_ID.
    /// </summary>
    public class ScaOrdemServicoService : ScaDigitalDealerService
    {
        private readonly ScaOrdemServicoModulo scaOrdemServicoModulo;

        public ScaOrdemServicoService() : this(null) { }

        public ScaOrdemServicoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaOrdemServicoModulo = new ScaOrdemServicoModulo();
        }

        private string WorkOrderId(ScaOsEnviarPendente OSenviar)
        {
            return Obrigatorio(scaOrdemServicoModulo.SelecionaOrdemServico(OSenviar.Sequencia)?.WorkorderId, "Work order", OSenviar.Sequencia);
        }

        /// <summary>
        /// Creates the work order with the order's visit times and mileage and links the id the
        /// API returns to the contact (SCA_OFI_ATENDIMENTO).
        /// </summary>
        public string CriaOrdemServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var dados = scaOrdemServicoModulo.SelecionaOrdemServicoDados(OSenviar);
            var resposta = EnviaDigitalDealer(param, Method.POST, "workorders", new
            {
                externalReference = OSenviar.NroOs?.ToString(),
                agreedDropOffTime = dados?.AgreedDropOffTime,
                agreedPickupTime = dados?.AgreedPickupTime,
                actualDropOffTime = dados?.ActualDropOffTime,
                actualPickupTime = dados?.ActualPickupTime,
                mileage = dados?.Mileage
            });

            return scaOrdemServicoModulo.AtualizaIdOS(new ScaOfiAtendimentoModel
            {
                Empresa = OSenviar.Empresa,
                Revenda = OSenviar.Revenda,
                Contato = OSenviar.Contato,
                NroOs = OSenviar.NroOs,
                WorkorderId = IdCriado(resposta)
            });
        }

        /// <summary>
        /// Sends the appointment (agreed and actual drop-off/pick-up times) of the work order.
        /// </summary>
        public string AlteraOrdemServicoApontamento(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var agendamento = scaOrdemServicoModulo.SelecionaDadosAgendamento(OSenviar);
            return EnviaDigitalDealer(param, Method.PUT, "workorders/" + WorkOrderId(OSenviar) + "/appointment", agendamento);
        }

        public string ExcluiOrdemServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.DELETE, "workorders/" + WorkOrderId(OSenviar));
        }

        /// <summary>
        /// Sends the order's current visit times and mileage (e.g. when it is closed).
        /// </summary>
        public string AlteraOrdemServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var dados = scaOrdemServicoModulo.SelecionaOrdemServicoDados(OSenviar);
            return EnviaDigitalDealer(param, Method.PUT, "workorders/" + WorkOrderId(OSenviar), dados);
        }

        public string SelecionaOrdemServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.GET, "workorders/" + WorkOrderId(OSenviar));
        }

        public string SelecionaOrdemServicoApontamento(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            return EnviaDigitalDealer(param, Method.GET, "workorders/" + WorkOrderId(OSenviar) + "/appointment");
        }

        #region Dados de garantia

        public System.Collections.Generic.List<MelveLin.DTO.Results.Fabrica.Scania.ScaItensOrdemServicoResult> ObterListaItensOrdemServico(MelveLin.DTO.Requests.Fabrica.Scania.ScaDadosGarantiaFiltroOs filtro)
        {
            return scaOrdemServicoModulo.ObterListaItensOrdemServico(filtro);
        }

        public MelveLin.DTO.Results.Fabrica.Scania.ScaOrdemServicoSituacaoGarantiaResult ObterDadosSituacaoOrdemServicoGarantia(long IdGarantia)
        {
            return scaOrdemServicoModulo.ObterDadosSituacaoOrdemServicoGarantia(IdGarantia);
        }

        /// <summary>
        /// Picker of the open warranty / goodwill service orders of the dealership, over the SQL the
        /// module gives; keyed by the order number. Runs it at once.
        /// </summary>
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroOrdemServico(ScaParametroBaseModel filtro)
        {
            var selRegistro = new MelveLin.Utils.CNPComponentes.SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "O.S.",
                fCampoDescricao = "Cliente",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = scaOrdemServicoModulo.SelRegistroOrdemServico(filtro),
                Colunas = new string[] { "O.S.", "Código Cliente", "Cliente", "Placa" },
                fIndice = 0,
                fMultiplaEscolha = false
            };
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Picker of the warranty / goodwill requests of one order not yet claimed, over the SQL the
        /// module gives; keyed by the request number. Runs it at once.
        /// </summary>
        public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroSolicitacoesOrdemServico(MelveLin.DTO.Requests.Fabrica.Scania.ScaDadosGarantiaFiltroOs filtro)
        {
            var selRegistro = new MelveLin.Utils.CNPComponentes.SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Solicitação",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = scaOrdemServicoModulo.SelRegistroSolicitacoesOrdemServico(filtro),
                Colunas = new string[] { "Solicitação", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false
            };
            selRegistro.execute();
            return selRegistro;
        }

        #endregion
    }
}
