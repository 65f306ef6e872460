/*
 * Gathers the filters and print options for a vehicle inventory run, keyed by company, Revenda and
 * user. TiposVeiculo and SelecionarPor are checked by RegularExpression, which must match the
 * whole text of the value. So 1 passes, while 3 or 12 fails for TiposVeiculo.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecParametrosInventarioVeiculos
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    [Required]
    public int Usuario { get; set; }

    /// <summary>
    /// String filters such as this have no attributes, so null or empty values pass validation.
    /// </summary>
    public string EmpresaRevenda { get; set; }

    /// <summary>
    /// Without Required or a range, an unset date stays DateTime.MinValue and still validates.
    /// </summary>
    public DateTime DataReferencia { get; set; }

    public bool InventarioDatasPassadas { get; set; }

    public bool ImpressaoDefinitiva { get; set; }

    public string Transacoes { get; set; }

    public string TransacoesRevendaPoderTerceiros { get; set; }

    public string TransacoesTerceirosPoderRevenda { get; set; }

    public string Situacoes { get; set; }

    public string CategoriaVeiculo { get; set; }

    /// <summary>
    /// [012]: 0 -> Novos 1 -> Usados 2 -> Todos
    /// </summary>
    [RegularExpression("[012]", ErrorMessage = "Apenas números entre [0...2]: 0 -> Novos 1 -> Usados 2 -> Todos")]
    public int TiposVeiculo { get; set; }

    /// <summary>
    /// [0123]: 0 -> Código Veículo 1 -> Chassi 2 -> Data Entrada 3 -> Situação
    /// </summary>
    [RegularExpression("[0123]", ErrorMessage = "Apenas números entre [0...3]: 0 -> Código Veículo 1 -> Chassi 2 -> Data Entrada 3 -> Situação")]
    public int SelecionarPor { get; set; }

    /// <summary>
    /// Every boolean option defaults to false, so each print choice is off unless the caller sets
    /// it.
    /// </summary>
    public bool ImprimirValoresAcumulados { get; set; }

    public bool ImprimirNumeroNFEntrada { get; set; }

    public bool ImprimirDataEntrada { get; set; }

    public bool ImprimirSituacaoContasPagar { get; set; }

    public bool ImprimirPosicaoDataReferencia { get; set; }

    public bool ImprimirIdentificacao { get; set; }

    public bool UtilizaModeloP7 { get; set; }

    public bool UtilizaModelo7 { get; set; }

    public bool ImprimeQtdePoderTerceiros { get; set; }

    public bool ConsiderarDespesasCustoVeiculo { get; set; }

    public bool DesconsiderarSomenteValorServicoOSInterna { get; set; }

    /// <summary>
    /// A plain char with no validation. If left unset it holds '\0'.
    /// </summary>
    public char TipoDataOs { get; set; }

}
