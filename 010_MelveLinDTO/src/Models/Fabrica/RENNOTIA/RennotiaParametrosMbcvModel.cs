/*
 * Holds the settings for the MBCV integration: API addresses, credentials, API interval, company
 * and dealer identifiers, brand and vehicle group, internal-mail users, and the activation and
 * last-send dates. EnvioMbcvAtivo and TokenValidado are strings rather than bools, so any on/off
 * test depends on their text.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaParametrosMbcvModel {

    public string UrlApiAutenticacao { get; set; }

    public string UrlApiMercedezMBCV { get; set; }

    public int IntervaloApi { get; set; }

    public string EnvioMbcvAtivo { get; set; }

    public string Usuario_MBCV { get; set; }

    public string Senha_MBCV { get; set; }

    public string CategoriaCliente { get; set; }

    public int Empresa { get; set; }

    public int Revenda { get; set; }

    public string CnpjRevenda { get; set; }

    public string Marca { get; set; }

    public string TipoMarca { get; set; }

    public string DescricaoTipoMarca { get; set; }

    public int GrupoVeiculo { get; set; }

    public string UsuariosCorreioInterno { get; set; }

    public DateTime DtaAtivacao { get; set; }

    public string TokenValidado { get; set; }

    public DateTime DataInicioPesquisaMBCV { get; set; }

    public DateTime DataUltimoEnvioMBCV_Realizado { get; set; }
}
