/*
 * Bundles what a mobile device exchanges for a sync: data lists of clients and agenda entries,
 * plus parameter lists of lookup entries such as models, colours and brands. The return type adds
 * a sync status to the same two parts. Each list starts empty, so a reader sees an empty list
 * rather than null unless something assigns null. Dados and Parametros themselves have no
 * initializer and start null.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Mobile
{
    public class MaquinaMobileModel
    {
        public MaquinaMobileDadosModel Dados { get; set; }
        public MaquinaMobileParametrosModel Parametros { get; set; }
    }

    public class MaquinaMobileRetornoSincronizacaoModel : MaquinaMobileModel
    {
        /// <summary>
        /// Created along with the object, so a caller can set status fields without first
        /// allocating it.
        /// </summary>
        public MaquinaMobileRetornoStatusSincronizacaoModel Status { get; set; } = new MaquinaMobileRetornoStatusSincronizacaoModel();
    }

    public class MaquinaMobileDadosModel
    {
        public List<MaquinaMobileClienteModel> Clientes = new List<MaquinaMobileClienteModel>();
        public List<MaquinaMobileAgendaModel> Agenda = new List<MaquinaMobileAgendaModel>();
    }

    public class MaquinaMobileParametrosModel
    {
        public List<TipoGenericoModel> Combustiveis { get; set; } = new List<TipoGenericoModel>();
        public List<VeiModeloSimplesModel> Modelos { get; set; } = new List<VeiModeloSimplesModel>();
        public List<VeiOpcionalSimplesModel> Torres { get; set; } = new List<VeiOpcionalSimplesModel>();
        public List<GerMarcaSimplesModel> Marcas { get; set; } = new List<GerMarcaSimplesModel>();
        public List<VeiCorSimplesModel> Cores { get; set; } = new List<VeiCorSimplesModel>();
        public List<VeiCategoriaVeiculoSimplesModel> CategoriaVeiculos { get; set; } = new List<VeiCategoriaVeiculoSimplesModel>();
        public List<CacFormaContatoSimplesModel> FormasContato { get; set; } = new List<CacFormaContatoSimplesModel>();
        public List<FatClienteSimplesModel> Concorrentes = new List<FatClienteSimplesModel>();
        public List<GerMotivoContatoModel> Motivos { get; set; } = new List<GerMotivoContatoModel>();
    }
}
