using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Scania;
using RestSharp;
using System;
using System.Linq;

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

        /// <summary>
        /// Kafka side: creates the tag carrying the DMS order number on the work order origem.Id.
        /// Location is the id of the created tag (the answer's "id", else the last segment of its
        /// Location header), the value kept as TAG_ID. An answer other than 2xx comes back in Erro.
        /// </summary>
        public ScaTagResult CriaTag(ScaOrigemRequest origem, ScaParametroModel param, string nroOs)
        {
            return ConsultaDigitalDealer(param, Method.POST, "workorders/" + Obrigatorio(origem.Id, "Work order", origem.Sequencia) + "/tags",
                erro => new ScaTagResult { Erro = erro },
                new { name = nroOs },
                (tag, resposta) =>
                {
                    var location = resposta.Headers.FirstOrDefault(h => string.Equals(h.Name, "Location", StringComparison.OrdinalIgnoreCase))?.Value?.ToString();
                    tag.Location = IdCriado(resposta.Content) ?? location?.TrimEnd('/').Split('/').Last();
                });
        }

        /// <summary>
        /// Kafka side: deletes the tag origem.Id from the work order of the event (origem.Sequencia).
        /// </summary>
        public ScaTagResult ExcluiTag(ScaOrigemRequest origem, ScaParametroModel param)
        {
            var workOrderId = Obrigatorio(EventoKafka(origem).KeyKafka, "Work order", origem.Sequencia);
            return ConsultaDigitalDealer(param, Method.DELETE, "workorders/" + workOrderId + "/tags/" + Obrigatorio(origem.Id, "Tag", origem.Sequencia), erro => new ScaTagResult { Erro = erro });
        }
    }
}
