/*
 * Reads and saves VEP settings for a company and dealer pair, drawing on two stores: the
 * profitability filters kept through GerDefault under the key "ConfiguracaoVep" with user 0, and
 * columns of the PEC_PARAMETRO table. ObtemConfiguracoesVep builds the settings model from both
 * stores and adds the current user's permission flags. GravaConfiguracoesVep writes the model back
 * only when the request's user profile passes UsuarioPodeVerificarConfiguracoes, updating
 * PEC_PARAMETRO first and then the GerDefault entry. ObtemConfiguracaoRentabilidade expands the
 * stored base filters into the full vendor filter. Both read paths fall back to fixed values when
 * nothing is stored.
 */
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.VEP.Modulo
{
    public class ParametrosConfiguracaoVepModulo : BaseModulo
    {
        /// <summary>
        /// Copies every base field and sets the remaining fields to fixed values (no financial
        /// cost, empty department and return-transaction strings, print option 0), so these can't
        /// be configured through the stored settings.
        /// </summary>
        public FiltrosPecasVendedor ObtemConfiguracaoRentabilidade(string empresaRevenda)
        {
            FiltrosBasePecasVendedor filtrosBase = ObtemConfiguracaoBaseRentabilidade(empresaRevenda);
            return new FiltrosPecasVendedor
            {
                ConsiderarFretePorContaDestinatario = filtrosBase.ConsiderarFretePorContaDestinatario,
                ConsiderarFretePorContaEmitente = filtrosBase.ConsiderarFretePorContaEmitente,
                ConsiderarICMSImpostos = filtrosBase.ConsiderarICMSImpostos,
                ConsiderarIpiIcmsStValorVenda = filtrosBase.ConsiderarIpiIcmsStValorVenda,
                ConsiderarRevenda = filtrosBase.ConsiderarRevenda,
                ConsiderarValorIpiImpostos = filtrosBase.ConsiderarValorIpiImpostos,
                IgnorarVendasInternas = filtrosBase.IgnorarVendasInternas,
                NaoSubtrairValorFranquiaDosItens = filtrosBase.NaoSubtrairValorFranquiaDosItens,
                OpcoesDeCusto = filtrosBase.OpcoesDeCusto,
                ConsiderarCustoFinanceiroRentabilidade = false,
                Departamentos = "",
                OpcoesImpressao = 0,
                TransacoesDevolucaoVenda = ""
            };
        }

        /// <summary>
        /// Reads with usuario 0, the same user number GravaConfiguracoesVepNaGerDefault writes
        /// with; a null result means nothing is stored yet.
        /// </summary>
        private FiltrosBasePecasVendedor ObtemConfiguracaoBaseRentabilidade(string empresaRevenda)
        {
            FiltrosBasePecasVendedor filtrosBase = new GerDefault().ObterDefault<FiltrosBasePecasVendedor>(empresaRevenda, "ConfiguracaoVep", usuario: 0);
            if (filtrosBase == null)
            {
                // Fallback where ICMS is the only option that starts enabled; the cost option and
                // resale option start at 0.
                filtrosBase = new FiltrosBasePecasVendedor
                {
                    ConsiderarFretePorContaDestinatario = false,
                    ConsiderarFretePorContaEmitente = false,
                    ConsiderarICMSImpostos = true,
                    ConsiderarIpiIcmsStValorVenda = false,
                    ConsiderarRevenda = 0,
                    ConsiderarValorIpiImpostos = false,
                    IgnorarVendasInternas = false,
                    NaoSubtrairValorFranquiaDosItens = false,
                    OpcoesDeCusto = 0
                };
            }
            return filtrosBase;
        }

        public ParametrosConfiguracaoVepModel ObtemConfiguracoesVep(int empresa, int revenda, int usuario)
        {
            // Builds the key that ObterDefault expects, so empresa 1 and revenda 3 give "1.3".
            string empresaRevenda = $"{empresa}.{revenda}";
            return new ParametrosConfiguracaoVepModel
            {
                Empresa = empresa,
                Revenda = revenda,
                ExibeConfiguracoes = UsuarioPodeVerificarConfiguracoes(usuario),
                ImprimirRomaneioNoInicioDaSeparacao = ConfiguracaoRomaneioSeparacao(empresa, revenda),
                OpcoesCalculoRentabilidade = ObtemConfiguracaoBaseRentabilidade(empresaRevenda),
                OpcoesDeCustoReadOnly = !new FuncoesGerais().PermissaoFuncao(usuario, 71),
                ParametrosVolumesDeVendas = PecParametroModulo.ObterVolumeClienteVEP(empresa, revenda)
            };
        }

        public string GravaConfiguracoesVep(ParametrosConfiguracaoVepModel parametros)
        {
            // The user is taken from the request context rather than from parametros; if that user
            // fails the profile check, the method throws with status 412 and writes nothing.
            if (UsuarioPodeVerificarConfiguracoes(Convert.ToInt32(ContextRequest.ContextUser())))
            {
                GravaConfiguracoesVepNaPecParametro(parametros);
                GravaConfiguracoesVepNaGerDefault(parametros);
                return "Configurações salvas com sucesso";
            }
            else
            {
                throw new BeltaroException("Usuário não tem permissão para alterar essas configurações", null, 412);
            }
        }

        private void GravaConfiguracoesVepNaGerDefault(ParametrosConfiguracaoVepModel parametros)
        {
            // Only the profitability options are kept here; the romaneio flag and volume fields go
            // to PEC_PARAMETRO.
            GerDefault.GravaDefault(parametros.Empresa, parametros.Revenda, "ConfiguracaoVep", 0, parametros.OpcoesCalculoRentabilidade);
        }

        private void GravaConfiguracoesVepNaPecParametro(ParametrosConfiguracaoVepModel parametros)
        {
            // A null flag is written as SQL NULL, which ConfiguracaoRomaneioSeparacao later reads
            // as false. Both branches read ParametrosVolumesDeVendas, so that property must not be
            // null.
            if(parametros.ImprimirRomaneioNoInicioDaSeparacao != null)
            {
                DbContext.Execute(@"UPDATE PEC_PARAMETRO SET ROMANEIO_SEPARACAO = :ImprimirRomaneio, 
                                    VOLUME_CLIENTE_1_VEP = :VolumeCliente1, VOLUME_CLIENTE_2_VEP = :VolumeCliente2, VOLUME_CLIENTE_3_VEP = :VolumeCliente3 
                                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    ImprimirRomaneio = (parametros.ImprimirRomaneioNoInicioDaSeparacao.GetValueOrDefault()) ? 'S' : 'N',
                    VolumeCliente1 = parametros.ParametrosVolumesDeVendas.VolumeCliente1,
                    VolumeCliente2 = parametros.ParametrosVolumesDeVendas.VolumeCliente2,
                    VolumeCliente3 = parametros.ParametrosVolumesDeVendas.VolumeCliente3
                });
            }
            else
            {
                DbContext.Execute(@"UPDATE PEC_PARAMETRO SET ROMANEIO_SEPARACAO = null, 
                                    VOLUME_CLIENTE_1_VEP = :VolumeCliente1, VOLUME_CLIENTE_2_VEP = :VolumeCliente2, VOLUME_CLIENTE_3_VEP = :VolumeCliente3 
                                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda", new
                {
                    Empresa = parametros.Empresa,
                    Revenda = parametros.Revenda,
                    VolumeCliente1 = parametros.ParametrosVolumesDeVendas.VolumeCliente1,
                    VolumeCliente2 = parametros.ParametrosVolumesDeVendas.VolumeCliente2,
                    VolumeCliente3 = parametros.ParametrosVolumesDeVendas.VolumeCliente3
                });
            }
        }

        public bool ConfiguracaoRomaneioSeparacao(int empresa, int revenda)
        {
            // A NULL result falls back to 'N', and only 'S' yields true, so any other stored
            // character also reads as false.
            return (DbContext.ObterScalar<char?>(@"SELECT ROMANEIO_SEPARACAO FROM PEC_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda"
                , new
                {
                    empresa,
                    revenda
                }) ?? 'N') == 'S';
        }

        private bool UsuarioPodeVerificarConfiguracoes(int usuario)
        {
            // Only the profile letters "A" and "G" grant access; any other value, including null,
            // returns false.
            string siglaPerfilUsuario = new UsuariosModulo().ObterStatusUsuario(usuario);
            return (siglaPerfilUsuario == "A" || siglaPerfilUsuario == "G");
        }
    }
}
