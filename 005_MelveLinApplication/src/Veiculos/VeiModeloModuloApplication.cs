using System.Data;

using MelveLin.Application.Veiculos;

using MelveLin.DTO.Models.Veiculo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Veiculos
{
    /// <summary>
    /// Gathers brand checks, parameter lookups and user permissions into one
    /// InicializaTelaManutencaoModeloResponse; each helper module is built once per instance and
    /// reused by every call.
    /// </summary>
    public class VeiModeloModuloApplication : BaseModulo
    {
        private readonly GerRevendaModulo _gerRevendaModulo;
        private readonly SimovaModulo _simovaModulo;
        private readonly HonParametroModulo _honParametroModulo;
        private readonly LanreriaParametroModulo _lanreriaParametroModulo;
        private readonly FuncoesGerais _funcoesGerais;
        private readonly NisParametroModulo _nisParametroModulo;

        /// <summary>
        /// Chains to the context constructor with a null context, so every helper is built from
        /// whatever DbContext the base class ends up holding.
        /// </summary>
        public VeiModeloModuloApplication() : this(null)
        {

        }

        public VeiModeloModuloApplication(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The helpers are created after base(dbContext) has run, so this.DbContext is already
            // set when it is passed to them; _simovaModulo is the only one built without a
            // context.
            _gerRevendaModulo = new(this.DbContext);
            _simovaModulo = new();
            _honParametroModulo = new(this.DbContext);
            _lanreriaParametroModulo = new(this.DbContext);
            _funcoesGerais = new(this.DbContext);
            _nisParametroModulo = new(this.DbContext);
        }

        /// <summary>
        /// Reads the brand once and reuses it for every VerificaMarca flag below. The transaction
        /// goes only to ObterMarca, UtilizaMyLorneren, ValidaUtilizaIntegracaoCrm and
        /// VerificarMarcaUsoDrabetix; the Simova, menu, product and function checks run without it.
        /// </summary>
        public InicializaTelaManutencaoModeloResponse InicializaTelaManutencaoModelo(int empresa, int revenda, int usuario, IDbTransaction transaction = null)
        {
            InicializaTelaManutencaoModeloResponse response = new();

            var marca = _gerRevendaModulo.ObterMarca(empresa, revenda, transaction);

            // The cast makes the call bind to SimovaBaseModulo.ValidaSimova, so a ValidaSimova
            // hidden with new on SimovaModulo would not be used here.
            response.HabilitaSimova = ((SimovaBaseModulo)_simovaModulo).ValidaSimova(empresa, revenda);
            response.HabilitaSelrozo = CNPMarcas.VerificaMarca(marca, "TOYO|LX");
            response.HabilitaMits = CNPMarcas.VerificaMarca(marca, "MIT|MITS");
            response.HabilitaGM = CNPMarcas.VerificaMarca(marca, "GM");
            response.HabilitaRENNOTIA = CNPMarcas.VerificaMarca(marca, "MB|RENNOTIA");
            response.HabilitaMyLorneren = _honParametroModulo.UtilizaMyLorneren(empresa, revenda, transaction);
            response.HabilitaScania = CNPMarcas.VerificaMarca(marca, "SCA");
            response.HabilitaLorneren = CNPMarcas.VerificaMarca(marca, "HOND");
            response.HabilitaVW = CNPMarcas.VerificaMarca(marca, "VW");
            response.HabilitaCRMFCA = _lanreriaParametroModulo.ValidaUtilizaIntegracaoCrm(empresa, revenda, transaction);
            response.HabilitaRenault = CNPMarcas.VerificaMarca(marca, "RENA");
            response.HabilitaDrabetix = CNPMarcas.VerificaMarca(marca, "NISS");
            // This is a menu permission tied to the user within the given empresa and revenda,
            // unlike the function permissions below, which take only the user.
            response.HabilitaBotaoPeriodicos = _funcoesGerais.PermissaoMenu(20971, empresa, revenda, usuario);
            // Molicar is enabled for either Drabetix or Renault, so this must stay in step with the
            // two brand checks above.
            response.HabilitaCampoMolicar = CNPMarcas.VerificaMarca(marca, "NISS") || CNPMarcas.VerificaMarca(marca, "RENA");
            response.HabilitaIndiana = ChaveMelveLinModulo.ProdutoLiberado(empresa, "IIS", false);
            // Each function flag is an independent per-user lookup, so their order, such as 764
            // before 761, has no effect on the result.
            response.Funcao163 = _funcoesGerais.PermissaoFuncao(usuario, 163);
            response.Funcao550 = _funcoesGerais.PermissaoFuncao(usuario, 550);
            response.Funcao758 = _funcoesGerais.PermissaoFuncao(usuario, 758);
            response.Funcao759 = _funcoesGerais.PermissaoFuncao(usuario, 759);
            response.Funcao760 = _funcoesGerais.PermissaoFuncao(usuario, 760);
            response.Funcao764 = _funcoesGerais.PermissaoFuncao(usuario, 764);
            response.Funcao761 = _funcoesGerais.PermissaoFuncao(usuario, 761);
            response.Funcao762 = _funcoesGerais.PermissaoFuncao(usuario, 762);
            response.Funcao763 = _funcoesGerais.PermissaoFuncao(usuario, 763);
            // The edit column depends only on the brand, not on any user permission.
            response.HabilitaColunaEdicao = CNPMarcas.VerificaMarca(marca, "RALRETOR|CHRY|JEEP");
            // HabilitaSelrozoFichaEvtanix comes from the Drabetix parameter check, not from the Selrozo
            // brand codes used for HabilitaSelrozo.
            response.HabilitaSelrozoFichaEvtanix = _nisParametroModulo.VerificarMarcaUsoDrabetix(empresa, revenda, transaction);

            // Every flag is assigned exactly once above; a new flag must be set here too or it
            // keeps the default value of its type.
            return response;
        }
    }
}
