using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using RestSharp;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Digital Dealer tag of a work order (the attendance's tag): resource
    /// workorders/{workOrderId}/tags. The tag id is kept in SCA_OFI_ATENDIMENTO.TAG_ID.
    /// </summary>
    public class ScaTagService : ScaDigitalDealerService
    {
        private readonly ScaOfiAtendimentoModulo scaOfiAtendimentoModulo;

        public ScaTagService() : this(null) { }

        public ScaTagService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaOfiAtendimentoModulo = new ScaOfiAtendimentoModulo(DbContext);
        }

        /// <summary>
        /// Creates the tag, carrying the DMS order number, on the work order and keeps its id and
        /// the order number on the contact's attendance row.
        /// </summary>
        public string CriaTag(ScaOsEnviarPendente OSenviar, ScaParametroModel param, string workOrderId)
        {
            var resposta = EnviaDigitalDealer(param, Method.POST, "workorders/" + Obrigatorio(workOrderId, "Work order", OSenviar.Sequencia) + "/tags", new
            {
                name = OSenviar.NroOs?.ToString()
            });

            return scaOfiAtendimentoModulo.AtualizaTagIdNroOs(OSenviar.Empresa, OSenviar.Revenda, OSenviar.Contato, IdCriado(resposta), OSenviar.NroOs.GetValueOrDefault());
        }
    }
}
