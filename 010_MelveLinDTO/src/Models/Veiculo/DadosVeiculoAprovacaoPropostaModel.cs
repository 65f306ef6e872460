namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// Esse model realiza o retorno 
/// dos dados do veiculo para validar a aprovacao da proposta.
/// </summary>
public class DadosVeiculoAprovacaoPropostaModel
{
    /// <summary>
    /// Pricing inputs for proposal approval; nullable, so a missing minimum price or discount
    /// arrives as null rather than zero.
    /// </summary>
    public double? PrecoMinimoComercializacao { get; set; }
    public double? PerPrecoMinimo { get; set; }
    public double? PrecoMinimoModelo { get; set; }
    public double? DescontoMaximo { get; set; }
    /// <summary>
    /// NovoUsado is a string here but a char in the reversal import, so mapping between them needs
    /// conversion.
    /// </summary>
    public string NovoUsado { get; set; }
    public string Modelo { get; set; }
    public string Cor { get; set; }
    public string Opcionais { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
    public DateTime? DtaCompraFabrica { get; set; }
    public string Pacote { get; set; }
    public int RevendaOrigem { get; set; }
    public string Chassi { get; set; }
    public string Situacao { get; set; }
}
