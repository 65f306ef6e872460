/*
 * Holds user-registration queries plus a per-dealer context. The empresa and revenda values feed
 * private computed flags, which ask ChaveMelveLinModulo whether a product code is licensed for the
 * company or ask GerRevendaModulo about brand and integration settings. Public methods read
 * GER_USUARIO through the base DbContext or return a fixed menu list. Every flag dereferences
 * empresa.Value, so empresa must not be null when one is read.
 */
using System.Collections.Generic;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Geral.Modulos.Cadastro.Usuarios;

public partial class UsuariosModulo : BaseModulo
{
    private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
    private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
    private readonly GerProjetosModulo gerProjetosModulo = new GerProjetosModulo(null);
    public string Selecionados { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to -1 rather than null, so the flags' empresa.Value does not throw unless a caller
    /// assigns null explicitly.
    /// </summary>
    public int? empresa { get; set; } = -1;
    public int revenda { get; set; }
    /// <summary>
    /// Each flag is an expression-bodied property, so it queries again on every read and nothing is
    /// cached.
    /// </summary>
    private bool chaveComlink => ChaveMelveLinModulo.ProdutoLiberado(empresa.Value, "ICL");
    private bool chaveCatalogoTopmotive => ChaveMelveLinModulo.ProdutoLiberado(empresa.Value, "CTM");
    private bool chaveAutoShop => ChaveMelveLinModulo.ProdutoLiberado(empresa.Value, "AUT");
    private bool chaveUber => ChaveMelveLinModulo.ProdutoLiberado(empresa.Value, "U4B");
    private bool IntegracaoEL => gerRevendaModulo.GetUsaIntegracaoEL(empresa.Value, revenda);
    private bool marcaSelrozo => gerRevendaModulo.MarcaSelrozo(empresa.Value, revenda);
    private bool MarcaGm => gerRevendaModulo.MarcaGm(empresa.Value, revenda);
    private bool marcaLorneren => gerRevendaModulo.MarcaLorneren(empresa.Value, revenda);
    private bool MarcaFord => gerRevendaModulo.MarcaFord(empresa.Value, revenda);
    private bool EcommerceDrabetix =>
        gerRevendaModulo.EcommerceDrabetix(empresa.Value, revenda);
    private bool FordFacilDireto => gerRevendaModulo.FordFacilDireto(empresa.Value, revenda);
    private bool chaveCredere =>
        ChaveMelveLinModulo.ProdutoLiberado(empresa.Value, "CRE");
    /// <summary>
    /// Unlike the other dealer flags, this one builds a fresh GerRevendaModulo on each read instead
    /// of using the shared field.
    /// </summary>
    private bool estadoComRenave => new GerRevendaModulo().VerificaEstadoliberacaoRenaveUsado(empresa.Value, revenda);
    private bool chaveBeltaroPromo => ChaveMelveLinModulo.ProdutoLiberado(
        empresa.Value, "ILP");
    private bool LiberadoSim => ChaveMelveLinModulo.ProdutoLiberado(
        empresa.Value, "SIM");

    /// <summary>
    /// These two flags take no company or dealer and depend only on whether the named parameter
    /// exists.
    /// </summary>
    private bool Coaf => funcoesGerais.ObterSeExisteParametroNaGerParamCoringa("UTILIZA-COAF");
    private bool CoafWebService => funcoesGerais.ObterSeExisteParametroNaGerParamCoringa("UTILIZA-COAF-WEB");
    private bool UsaMovInterna => gerRevendaModulo.UsaMovInterna(empresa.Value, revenda);

    private bool MarcaScania => gerRevendaModulo.MarcaScania(empresa.Value, revenda);
    private bool MarcaRennotia => gerRevendaModulo.MarcaRennotia(empresa.Value, revenda);
    private bool MarcaHd => gerRevendaModulo.MarcaHd(empresa.Value, revenda);
    private bool MarcaRalretor => gerRevendaModulo.MarcaRalretor(empresa.Value, revenda);
    private bool MarcaVw => gerRevendaModulo.MarcaVw(empresa.Value, revenda);
    private MeiosDePagamentosIntegracoesModel integracoesMeiosPagamento => gerRevendaModulo.ObterIntegracoes(empresa.Value, revenda);
    /// <summary>
    /// Constructs a GerRevendaModulo from the company and dealer on every read and returns its
    /// Marca value.
    /// </summary>
    private string MarcaRevenda => new GerRevendaModulo(empresa.Value, revenda).Marca;

    /// <summary>
    /// Delegates to the context constructor with a null context.
    /// </summary>
    public UsuariosModulo() : this((IMelveLinDbContext)null)
    { }

    public UsuariosModulo(IMelveLinDbContext dbContext) : base(dbContext)
    { }

    /// <summary>
    /// Does not chain to another constructor, so the base class is initialised through its
    /// parameterless constructor.
    /// </summary>
    public UsuariosModulo(int empresa, int revenda)
    {
        this.empresa = empresa;
        this.revenda = revenda;
    }

    /// <summary>
    /// Every user (code and name) of GER_USUARIO, as offered for "send alert to".
    /// </summary>
    public List<cadastroUsuarioEnvioAlerta> GetUsuariosEnvioAlerta()
    {
        return DbContext.ObterLista<cadastroUsuarioEnvioAlerta>("select usuario, nome from ger_usuario");
    }

    /// <summary>
    /// The user's listener port (GER_USUARIO.PORTA_LISTENER); null when not set.
    /// </summary>
    public string ObterPortaListener(int usuario)
    {
        // The :Usuario placeholder is bound from the anonymous object's Usuario property.
        return DbContext.ObterScalar<string>("SELECT PORTA_LISTENER FROM GER_USUARIO WHERE USUARIO = :Usuario", new { Usuario = usuario });
    }

    public List<MenuUsuario> MenusFixos()
    {
        // A new list is built on each call, so a caller that changes it does not affect later
        // calls.
        return new List<MenuUsuario>
        {
            new("91360-1", "91360", "Avaliação Semi-Novos", "avaliacao-seminovos", "MelveLinPrincipal"),
            new("70780-1", "70780", "Visualização de O.S.", "visualizacao-os", "MelveLinPrincipal")
        };
    }
}
