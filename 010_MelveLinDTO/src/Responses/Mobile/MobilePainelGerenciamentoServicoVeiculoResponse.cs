/*
 * Describes one vehicle on the service management panel, with its identity, client, opening date
 * and stay time as a string. DataEmissaoNF and IdFoto are used server-side but hidden from JSON.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Responses.Mobile;

public class MobilePainelGerenciamentoServicoVeiculoResponse
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public long Contato { get; set; }
    public string DescricaoModelo { get; set; }
    public string DescricaoCor { get; set; }
    public string Placa { get; set; }
    public string NomeCliente { get; set; }
    public DateTime? DataAberturaOS { get; set; }
    public string TempoPermanenciaOficina { get; set; }
    public int Status { get; set; }
    public string FotoPGS { get; set; }

    /// <summary>
    /// Hidden from JSON; together with IdFoto these are source values, while FotoPGS and
    /// TempoPermanenciaOficina are what the client sees.
    /// </summary>
    [JsonIgnore]
    public DateTime? DataEmissaoNF { get; set; }
    [JsonIgnore]
    public long? IdFoto { get; set; }
}
