/*
 * Works out which VEP menus, headers and tabs a user may see for a company and revenda. It starts
 * with the main menus and tabs on and turns most of them off for a sales promoter. It then sets
 * the management, graphics and configuration menus from the user status alone. The graphics menu
 * finally decides the managerial and parts-analysis tabs, and the service-degree tab can switch
 * the graphics menu back on.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Application.VEP.Modulo
{
    public class ValidacaoAcessosMenusVEPModulo : BaseModulo
    {

        public ValidacaoAcessosMenusVEPModel Validacao(IdentificadorBaseAtendimentoModel filtro)
        {
            ValidacaoAcessosMenusVEPModel obj = new ValidacaoAcessosMenusVEPModel
            {
                MenuAtendimento = true,
                MenuContatos = true,
                MenuExpedicao = true,
                CabecalhoContatos = true,
                AbaGerencial = true,
                AbaAnalisePecas = true
            };
            string statusUsuario = new UsuariosModulo().ObterStatusUsuario(filtro.Usuario);
            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo();
            int? codVendedor = fatVendedorModulo.ObterVendedor(filtro.Empresa, filtro.Revenda, filtro.Usuario);
            if (codVendedor.HasValue)
                if (fatVendedorModulo.EhPromotorVendas(filtro.Empresa, filtro.Revenda, codVendedor.Value))
                {
                    // MenuGestao, MenuConfiguracoes and MenuGraficos set here are replaced by the
                    // status checks below, so for those three only the status counts, promoter or
                    // not.
                    obj.MenuContatos = false;
                    obj.MenuGestao = false;
                    obj.MenuConfiguracoes = false;
                    obj.MenuGraficos = false;
                    obj.MenuExpedicao = false;
                    obj.MenuAtendimento = false;
                    obj.CabecalhoContatos = false;
                }

            // Usuario administrador também é o gerente
            obj.MenuGestao = statusUsuario == "A" || statusUsuario == "G";
            obj.MenuGraficos = statusUsuario == "A" || statusUsuario == "G";
            obj.MenuConfiguracoes = statusUsuario == "A" || statusUsuario == "G";

            var revenda = new GerRevendaModulo(filtro.Empresa, filtro.Revenda);
            // Needs brand "RENNOTIA", brand type "C" and function 849 on the user, all three.
            obj.AbaGrauAtendimento = (revenda.Marca == "RENNOTIA" && revenda.TipoMarca == "C" &&
                                     (UsuariosModulo.VerificaFuncao(filtro.Usuario, 849).UsuarioPossuiFuncao == "S"));

            // Runs before the next step can turn MenuGraficos back on, so a user who has only
            // AbaGrauAtendimento gets the graphics menu with AbaGerencial and AbaAnalisePecas off.
            if (!obj.MenuGraficos)
            {
                obj.AbaGerencial = false;
                obj.AbaAnalisePecas = false;
            }
            if (obj.AbaGrauAtendimento && !obj.MenuGraficos)
                obj.MenuGraficos = obj.AbaGrauAtendimento;

            return obj;
        }
    }
}
