/*
 * Exposes workshop promotion operations by forwarding each call to one of four lower-level
 * modules. Promotions, the services linked to a promotion, workshop service lookups and
 * vehicle-model lists each go to their own module. Deleting a promotion is the only method with
 * its own logic: it removes the promotion's linked services one by one before removing the
 * promotion itself.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Responses;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Application.Oficina.Modulo
{
    public class PromocaoModulo : BaseModulo
    {
        /// <summary>
        /// Three of these four modules are built in the constructor on the same database context
        /// passed to the base class.
        /// </summary>
        private OfiPromocaoModulo ofiPromocaoModulo;
        private OfiPromocaoServicoModulo ofiPromocaoServicoModulo;
        private OfiServicoModulo ofiServicoModulo;
        private OfiModeloServicoModulo ofiModeloServicoModulo;
       
        /// <summary>
        /// Chains with a null context, so the base class and the three context-taking modules all
        /// receive null.
        /// </summary>
        public PromocaoModulo() : this(null) { }

        public PromocaoModulo(IMelveLinDbContext dbContext) : base(dbContext) {
            this.ofiPromocaoModulo = new OfiPromocaoModulo(dbContext);
            this.ofiPromocaoServicoModulo = new OfiPromocaoServicoModulo(dbContext);
            this.ofiServicoModulo = new OfiServicoModulo(dbContext);
            // Built with no context argument, unlike the other three modules.
            this.ofiModeloServicoModulo = new OfiModeloServicoModulo();
        }

        public List<OfiPromocaoModel> ObterListaPromocaoPeriodo(OfiPromocaoPesquisaModel filter)
        {
            return ofiPromocaoModulo.ObterListaPromocaoPeriodo(filter);
        }

        public OfiPromocaoModel CriaRegistroOfiPromocao(OfiPromocaoModel registro)
        {
            return ofiPromocaoModulo.CriaRegistroOfiPromocao(registro);
        }

        public string AlteraRegistroOfiPromocao(OfiPromocaoModel registro, int id)
        {
            return ofiPromocaoModulo.AlteraRegistroOfiPromocao(registro,id);
        }

        public string ExcluiRegistroOfiPromocao(int id, int empresa, int revenda) 
        {
            // Linked services are fetched and deleted before the promotion itself is deleted.
            List<PromocaoServicoResponseModel> lstPromocao = this.ObterListaOfiPromocaoServico(id);

            foreach (PromocaoServicoResponseModel itemserv in lstPromocao)
            {
                // The explicit cast throws InvalidCastException if a list element is not an
                // OfiPromocaoServicoModel. Each deletion's returned string is ignored.
                this.ExcluiRegistroOfiPromocaoServico(((OfiPromocaoServicoModel)itemserv).Id);
            }
            // Only this final call's message is returned to the caller. An empty service list
            // leads straight here.
            return ofiPromocaoModulo.ExcluiRegistroOfiPromocao(id, empresa, revenda);
        }

        public List<PromocaoServicoResponseModel> ObterListaOfiPromocaoServico(int idPromocao)
        {
            return ofiPromocaoServicoModulo.ObterListaOfiPromocaoServico(idPromocao);
        }

        public string CriaRegistroOfiPromocaoServico(OfiPromocaoServicoModel registro)
        {
            return ofiPromocaoServicoModulo.CriaRegistroOfiPromocaoServico(registro);
        }

        public string AlteraRegistroOfiPromocaoServico(OfiPromocaoServicoModel registro)
        {
            return ofiPromocaoServicoModulo.AlteraRegistroOfiPromocaoServico(registro);
        }

        public string ExcluiRegistroOfiPromocaoServico(int Id)
        {
            return ofiPromocaoServicoModulo.ExcluiRegistroOfiPromocaoServico(Id);

        }


        /// <summary>
        /// Passes the whole sequence to the service module in a single call instead of looping
        /// here.
        /// </summary>
        public string CriaRegistroOfiPromocaoServicoLote(IEnumerable<OfiPromocaoServicoModel> ListaServico)
        {
            return ofiPromocaoServicoModulo.CriaRegistroOfiPromocaoServicoLote(ListaServico);
        }


        public List<ServicosAtendimentoOficinaModel> ConsultaServicosAtendimentoOficina(
            MelveLin.DTO.Requests.Oficina.ConsultaServicosAtendimentoOficinaModel consultaServicosAtendimentoOficinaModel)
        {
            return ofiServicoModulo.ConsultaServicosAtendimentoOficina(consultaServicosAtendimentoOficinaModel);
        }
        public SelRegistro ObterSelRegistroModelosVeiculoServico(int empresa)
        {
            // The literal false is always passed as the second argument.
            return ofiModeloServicoModulo.ObterSelRegistroModelosVeiculoServico(empresa, false);
        }
    }
}
