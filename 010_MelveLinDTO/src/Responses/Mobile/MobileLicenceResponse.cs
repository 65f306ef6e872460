/*
 * Describes a mobile licence: its identification, optional expiry and device limit, security code,
 * devices, features and screen parameters. A separate type pairs manufacturer vehicle models with
 * DMS models.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Mobile;

namespace MelveLin.DTO.Responses.Mobile;

public class MobileLicenceResponse
{
    public string CodigoIdentificacao { get; set; }
    public DateTime? DataValidade { get; set; }
    public int? NumeroDispositivos { get; set; }
    public string CodigoSeguranca { get; set; }
    /// <summary>
    /// Dispositivos starts null, while Funcionalidades and ParametrosTela are created empty, so
    /// only devices need a null check.
    /// </summary>
    public List<MobDispositivosModel> Dispositivos { get; set; }
    public List<MobFuncionalidadesModel> Funcionalidades { get; set; } = new List<MobFuncionalidadesModel>();
    public MobileLicenceParametrosTelaResponse ParametrosTela { get; set; } = new MobileLicenceParametrosTelaResponse();
}

public class MobileLicenceParametrosTelaResponse
{
    public bool BotaoDeParaModeloDRAROROVisivel { get; set; }
    public string MensagemAvisoImportarLicenca { get; set; }
    public string ExtensaoLicenca { get; set; }
    public string NomeLicenca { get; set; }
}

public class MobileLicenceDeParaModeloResponse
{
    public List<MobTipoVeiculoSimplesModel> ModelosMontadora { get; set; }
    /// <summary>
    /// Fully qualified type from the Veiculo models namespace; it lines up the DMS models against
    /// ModelosMontadora.
    /// </summary>
    public List<MelveLin.DTO.Models.Veiculo.VeiModeloTipoVeiculoModel> ModelosDMS { get; set; }
}
