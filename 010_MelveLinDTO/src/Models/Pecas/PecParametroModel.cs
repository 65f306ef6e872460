/*
 * Groups parameter settings into plain data classes, a few of which derive ready-to-use values
 * from raw nullable fields: a calculation type with a fallback letter, three customer volume
 * thresholds with defaults, and a markup flag read from a single character. Length limits come
 * from data annotations, and some raw fields are kept out of Newtonsoft JSON. The classes share no
 * state and need no call order.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Pecas;

public class PecParametroParaCalculoImpostoModel : PecParametroAuxiliarModel
{
    public char? CalculoRentabilidade { get; set; }
    /// <summary>
    /// Falls back to 'B' only when CalculoRentabilidade is null; a set value such as 'A' passes
    /// through unchanged.
    /// </summary>
    public char ParametroCalculoRentabilidade => CalculoRentabilidade ?? 'B';

    public char? ConsiderarIcmsRent { get; set; }
}

public class PecParametroDataClassificacao
{
    public DateTime? DataClassificacao { get; set; }
    public bool ClassificacaoPendente { get; set; }
    public string UltimaClassificacao { get; set; }
    public string AcaoNecessaria { get; set; }
}

public class PecParametroSelPrecoModel
{
    [MaxLength(1)]
    public string TipoVisualizacaoDesconto { get; set; }

    [MaxLength(1)]
    public string MostrarDesconto { get; set; }

    [MaxLength(1)]
    public Char? UsaPrecoMarkup { get; set; }

    [MaxLength(300)]
    public string DepartamentosComPrecoMarkup { get; set; }
    public int? NumeroDeDiasPedido { get; set; }

    /// <summary>
    /// Excluded from Newtonsoft JSON in both directions, so this value is never read from or
    /// written to a payload.
    /// </summary>
    [MaxLength(1)]
    [JsonIgnore]
    public char? AprovacaoNovoProduto { get; set; }
}

public class PecParametroVendaPerdidaModel
{
    [MaxLength(1)]
    public string ControlaVendaPerdida { get; set; }

    [MaxLength(1)]
    public string RegistroAutoVendaPerdida { get; set; }

    [MaxLength(1)]
    public string RegistraVendaPerdidaRmSelecao { get; set; }
    public int? MotivoIndisponivel { get; set; }
    public int? MotivoPrecoElevado { get; set; }
}


public class PecParametrosNovoContato
{
    public long? TipoContato { get; set; }
    public long? SubtipoContato { get; set; }
    public int? FormaContato { get; set; }
    public int? OrigemTrafego { get; set; }
    public string TipoTransacao { get; set; }
}

public class PecParametroPctPolitica
{
    public double? PercentualPolitica1 { get; set; }
    public double? PercentualPolitica2 { get; set; }
    public double? PercentualPolitica3 { get; set; }
    public double? PercentualPolitica4 { get; set; }
    public double? PercentualPolitica1Gar { get; set; }
    public double? PercentualPolitica2Gar { get; set; }
    public double? PercentualPolitica3Gar { get; set; }
    public double? PercentualPolitica4Gar { get; set; }
    public string DesPolitica1 { get; set; }
    public string DesPolitica2 { get; set; }
    public string DesPolitica3 { get; set; }
    public string DesPolitica4 { get; set; }
}

public class PecParametroAuxiliarCondicaoPagamentoModel
{
    public bool VerificaCreditoEncerramento { get; set; }

    public bool AutorizaTodaCondicaoPagamento { get; set; }
}

public class VolumeClienteVEP
{
    public decimal? VolumeCliente1 { get; set; }
    public decimal? VolumeCliente2 { get; set; }
    public decimal? VolumeCliente3 { get; set; }

    /// <summary>
    /// The lifted comparison is false for null, so null, zero and negative volumes all give 10000,
    /// while a volume of 2500 gives 2500.
    /// </summary>
    public decimal ValorCliente1
    {
        get
        {
            return VolumeCliente1 > 0 ? VolumeCliente1.Value : 10000;
        }
    }

    /// <summary>
    /// Same rule with a default of 5000: null or 0 gives 5000, while 800 gives 800.
    /// </summary>
    public decimal ValorCliente2
    {
        get
        {
            return VolumeCliente2 > 0 ? VolumeCliente2.Value : 5000;
        }
    }

    /// <summary>
    /// The default here is 0, so a null or negative volume yields 0 rather than a fixed threshold.
    /// </summary>
    public decimal ValorCliente3
    {
        get
        {
            return VolumeCliente3 > 0 ? VolumeCliente3.Value : 0;
        }
    }
}


public class PecParametroPrecoMarkupModel
{
    /// <summary>
    /// Raw stored character, hidden from JSON, so clients see only the boolean derived from it
    /// below.
    /// </summary>
    [MaxLength(1)]
    [JsonIgnore]
    public char? UsaPrecoMarkupBD { get; set; }
    /// <summary>
    /// True only for an uppercase 'S'; null, 'N' or a lowercase 's' all give false.
    /// </summary>
    public bool UsaPrecoMarkup => UsaPrecoMarkupBD?.Equals('S') ?? false;

    [MaxLength(300)]
    public string DepartamentosComPrecoMarkup { get; set; }
}
public class PecParametroEmissaoOrdemCompra
{
    public char MostrarStatusDemanda { get; set; }
    public char ReposicaoMarcaGrupo { get; set; }
}
public class RetornoParametro
{
    /// <summary>
    /// Obtém tipo de cálculo de rentabilidade.
    /// </summary>
    public char CalculoRentabilidade { set; get; }

    public char TipoRentabilidade { set; get; }

    public char ConsiderarFreteEmitRent { set; get; }

    public char ConsiderarFreteDestRent { set; get; }

    public double PercentualRentabilidadeGeral { set; get; }

    public double PercentRentabilidadeGerAtacado { set; get; }

    public double Rentabilidade { set; get; }

    public double RentabilidadeAtacado { set; get; }
}
