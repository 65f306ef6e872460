/*
 * Records a lost sale for a scheduled appointment by validating the contact form, deleting the
 * appointment through the workshop module and then, for a positive contact only, running CRM
 * updates chosen by brand. The brand is looked up once from company and dealership and decides
 * which brand branches run, while the GM integration depends on its own per-contact check. Only
 * the LANRERIA and VW steps receive the caller's transaction.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Application.Veiculos
{
    public class CentralAgendamentosModulo : BaseModulo
    {

        /// <summary>
        /// Delegates with a null context, so the base module receives no database context.
        /// </summary>
        public CentralAgendamentosModulo() : this(null) { }

        /// <summary>
        /// Built with a null context of its own rather than this module's context.
        /// </summary>
        private readonly AtendimentoOficinaModulo AtendimentoOficinaModulo = new AtendimentoOficinaModulo(null);
        private readonly CacContatoModulo CacContatoModulo = new CacContatoModulo();

        public CentralAgendamentosModulo(IMelveLinDbContext? dbContext) : base(dbContext)
        {
        }

        public string AgendaVendaPerdida(CentralAgendamentosModel model, IDbTransaction? transaction = null)
        {
            GerRevendaModulo revenda = new GerRevendaModulo(model.Empresa, model.Revenda);

            // Only negative values are rejected, so zero passes through.
            if (model.FormaContato < 0)
                throw new BeltaroException("Forma contato não permitida.", null, 412);

            // Deletion runs before any CRM step; a non-empty return is treated as failure and
            // aborts with code 412 before anything else is changed.
            string retorno = AtendimentoOficinaModulo.ExcluirAgendamento(model.Empresa, model.Revenda, model.Contato, model.MotivoExclusao, model.ObservaoExclusao, revenda, model.Usuario, "E");
            if (!string.IsNullOrEmpty(retorno))
                throw new BeltaroException("Agendamento não excluído.", null, 412);

            // A contact of zero or less skips all CRM work, and the method returns an empty string
            // even though the appointment was already deleted.
            if (model.Contato > 0)
            {
                string marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);

                if (CacIntegraCrmGM.VerificaIntegracao(model.Empresa, model.Revenda, model.Contato))
                {
                    // The two integration calls run in this order, and only the second sets the
                    // close flag.
                    CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM { empresa = model.Empresa, revenda = model.Revenda, contato = model.Contato, metodo = 6, motivoGM = -1, opcao = false, fecha = false, veiculoNovo = false });
                    CacIntegraCrmGM.FazIntegracao(new CacFazIntegracaoGM { empresa = model.Empresa, revenda = model.Revenda, contato = model.Contato, metodo = 9, motivoGM = -1, opcao = false, fecha = true, veiculoNovo = false });
                }

                CacContatoModulo.UpdateCacContatoOrigemSituacao(model.Empresa, model.Revenda, model.Contato, "F");

                // The brand is matched against a pipe-separated list, so any one of the three
                // names selects this branch.
                if (CNPMarcas.VerificaMarca(marca, "RALRETOR|CHRY|JEEP"))
                {
                    // The LANRERIA module is given this module's context and the caller's transaction,
                    // so the CRM status update joins that transaction when one is passed.
                    LanreriaParametroModulo lanreriaParametroModulo = new LanreriaParametroModulo(this.DbContext, transaction);
                    VeiAtualizaCRMFCAModel CRMOptions = new VeiAtualizaCRMFCAModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = model.Contato,
                        CodigoStatus = 7,
                        Usuario = model.Usuario,
                        Descricao = "VENDA PERDIDA AGENDAMENTO)",
                        CodigoMotivo = 26
                    };
                    lanreriaParametroModulo.AtualizaCRMFCA(CRMOptions);
                }

                if (CNPMarcas.VerificaMarca(marca, "VW"))
                {
                    // Receives the caller's transaction, so this update joins it when one is
                    // passed.
                    AtendimentoOficinaModulo.AtualizarStatusReparoPend(model.Empresa, model.Revenda, model.Contato, transaction);
                }

                return "Registro realizado com sucesso!";
            }

            return string.Empty;
        }

    }
}
