/*
 * Checks that the stored autoshop parameters are filled in, and builds read-only and visibility
 * flags for the fields of the autoshop, Topmotive and Comlink configuration screens.
 * ValidarParametrosConfiguracaoAutoshop loads the stored parameters and sorts the missing ones
 * under two headings, one per screen tab. It then hands every collected message to a single
 * RaiseBeltaroException call with status PreconditionFailed. VerificaPermissoesDoUsuario locks the
 * autoshop fields by user code, then appends Topmotive fields that are locked by the "CTM" product
 * check on the company. Comlink fields come from a separate public method, which locks them unless
 * ValidaPermissaoUsuarioComlink passes.
 */
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using System.Net;
using MelveLin.Seguranca.Modulo;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiParametroModulo : BaseModulo, IOfiParametroModulo
    {
        #region Métodos

        /// <summary>
        /// Valida os parâmetros padrões para autoshop
        /// </summary>
        public void ValidarParametrosConfiguracaoAutoshop(int empresa, int revenda, int usuario)
        {
            // Collects the messages of both groups into one list, so a single call reports every
            // missing field at once.
            ExceptionList ExList = new ExceptionList();
            List<string> messages = new();

            // The result may be null. Every check below uses ?., so a null result counts all six
            // checked fields as missing and adds both headings.
            OfiParametroConfiguradoAutoshopModel parametros = ObterParametrosConfiguracaoAutoshop(empresa, revenda, usuario);

            if (parametros?.CodigoClienteNaoIdentificado == null)
                messages.Add(" [Cliente não identificado]");

            if (string.IsNullOrEmpty(parametros?.CodigoServicoAutoshop))
                messages.Add(" [Tipo de serviço padrão]");

            if (parametros?.MecanicoPadraoAutoshop == null)
                messages.Add(" [Mecânico padrão]");

            // A heading is added only when its group has at least one gap. The list is then
            // replaced by a new one, so the count at the second check sees only the Ficha
            // Seguimento fields.
            if (messages.Count > 0)
            {
                ExList.AddMessage("Preencha o(s) parâmetro(s) Autoshop - (Aba) Atendimento:");
                ExList.AddMessages(messages);
                messages = new();
            }

            if (string.IsNullOrEmpty(parametros?.ModeloSimplificado))
                messages.Add(" [Modelo]");

            if (parametros?.TipoCombustivel == null)
                messages.Add(" [Combustível]");

            if (parametros?.CategoriaVeiculo == null)
                messages.Add(" [Categoria]");

            if (messages.Count > 0)
            {
                ExList.AddMessage("Preencha o(s) parâmetro(s) Autoshop - (Aba) Ficha Seguimento:");
                ExList.AddMessages(messages);
            }

            // Called even when no message was added. Whether an empty list throws is decided
            // inside ExceptionList; a non-empty one is reported with HTTP 412.
            ExList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);
        }

        /// <summary>
        /// Verifica as permissões para a manipulação dos campos da tela de configuração do autoshop.
        /// </summary>
        private List<OfiVisibilidadeParametroModel> VerificaPermissoesDoUsuario(int empresa, int revenda, int usuario)
        {
            // Sixteen autoshop fields, all visible. Any negative user code makes every one of them
            // read-only, and any code of zero or more leaves them editable. For example, usuario =
            // -1 gives SomenteLeitura = true on all sixteen.
            List<OfiVisibilidadeParametroModel> visibilidadePadrao = new List<OfiVisibilidadeParametroModel>()
            {
                new OfiVisibilidadeParametroModel{ NomeCampo = "ModeloSimplificado", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "CorSimplificada", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "TipoCombustivel", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "CategoriaVeiculo", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "CodigoClienteNaoIdentificado", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "CodigoServicoAutoshop", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "MecanicoPadraoAutoshop", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "TextoRodapeOs", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "ObsOrcamento", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "VerificaClienteFatAlterado", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "ModeloLayoutOrcamento", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "ModeloLayoutRomaneio", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "ModeloLayoutOS", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "AutoShopTituloDocumento", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "AutoShopOrigemTrafegoObrigatorio", SomenteLeitura = usuario < 0, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "AutoShopSaudacaoWhatsApp", SomenteLeitura = usuario < 0, Visivel = true}
            };
            // The Topmotive entries depend only on the company, so a negative user code can still
            // get editable Topmotive fields when "CTM" is released. Comlink entries are not added
            // here.
            visibilidadePadrao.AddRange(VerificaPermissoesDoUsuarioParametrosTopmotive(empresa));

            return visibilidadePadrao;
        }

        /// <summary>
        /// Verifica as permissões para a manipulação dos campos da tela de configuração da Topmotive.
        /// </summary>
        private List<OfiVisibilidadeParametroModel> VerificaPermissoesDoUsuarioParametrosTopmotive(int empresa)
        {
            // When "CTM" is not released for the company, semPermissao is true and all five
            // Topmotive fields become read-only. Nested fields use dotted names such as
            // "LoginTopmotive.Url".
            bool semPermissao = !ChaveMelveLinModulo.ProdutoLiberado(empresa, "CTM");

            return new List<OfiVisibilidadeParametroModel>()
            {
                new OfiVisibilidadeParametroModel{ NomeCampo = "UrlTopmotive", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "LoginTopmotive.Url", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "LoginTopmotive.KatalogId", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "LoginTopmotive.LanguageId", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "LoginTopmotive.TraderId", SomenteLeitura = semPermissao, Visivel = true}
            };
        }

        /// <summary>
        /// Calls the check with validaChaveEMenus left at false, so the lenient either-or rule
        /// decides whether these sixteen Comlink fields are locked.
        /// </summary>
        public List<OfiVisibilidadeParametroModel> VerificaPermissoesDoUsuarioParametrosComlink(int empresa, int revenda, int usuario)
        {
            bool semPermissao = !ValidaPermissaoUsuarioComlink(empresa, revenda, usuario);

            return new List<OfiVisibilidadeParametroModel>()
            {
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Ambiente.UrlWebSite", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Ambiente.UrlCorporativo", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.WebService.Url", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.WebService.Usuario", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.WebService.CodigoCliente", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.WebService.ChaveCliente", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.WebService.IntegracaoAutomatica", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Cotacao.Validade", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Cotacao.MaximoFornecedores", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Cotacao.Observacao", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Cotacao.Fornecedor", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Pedido.ObsPadrao", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Pedido.ViaTransporte", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Pedido.TransmissaoAutomatica", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Pedido.SituacaoCreditoNovosFornecedores", SomenteLeitura = semPermissao, Visivel = true},
                new OfiVisibilidadeParametroModel{ NomeCampo = "Comlink.Pedido.GeraCotacaoPedidoCancelado", SomenteLeitura = semPermissao, Visivel = true}
            };
        }

        /// <summary>
        /// Two rules are available, chosen by the flag, and both always refuse a negative user
        /// code.
        /// </summary>
        public bool ValidaPermissaoUsuarioComlink(int empresa, int revenda, int usuario, bool validaChaveEMenus = false)
        {
            // The strict rule needs the "ICL" product and menu access. If "ICL" is not released,
            // && skips the menu query. Example: product released, no menus, usuario = 5 gives
            // false here.
            if (validaChaveEMenus)
                return ChaveMelveLinModulo.ProdutoLiberado(empresa, "ICL") && UsuarioPossuiAcessoMenusComlink(empresa, revenda, usuario) && usuario >= 0;
            // The default rule needs either one. The same example gives true here, and the menu
            // query is skipped once "ICL" is released. Because usuario >= 0 is tested last, the
            // query still runs for a negative user when the product is not released.
            return (ChaveMelveLinModulo.ProdutoLiberado(empresa, "ICL") || UsuarioPossuiAcessoMenusComlink(empresa, revenda, usuario)) && usuario >= 0;
        }

        private bool UsuarioPossuiAcessoMenusComlink(int empresa, int revenda, int usuario)
        {
            // Counts this user's rows for the given company and branch that hold either menu
            // 290007 or 290008. The named parameters are bound from the anonymous object's
            // properties of the same names.
            const string sql = @"SELECT COUNT(*) FROM GER_USUARIO_MENU 
                            WHERE
	                            USUARIO  = :usuario 
	                            and empresa = :empresa
	                            and revenda = :revenda
	                            AND MENU IN (290007,290008)";

            int qtdMenus = DbContext.ObterScalar<int>(sql, new { empresa, revenda, usuario });
            // One matching row is enough. A count of 2 means both menus are assigned, and a count
            // of 0 means the user has no Comlink menu access.
            return qtdMenus > 0;
        }

        #endregion Métodos
    }
}
