/*
 * Holds one vehicle-sale row in flat form. The Veiculo-, Cliente- and Vendedor-prefixed fields
 * match the properties of the nested Veiculo, Cliente and Vendedor objects of
 * PlrApiCargaVeiculoEnvio. The remaining fields match its top-level ones, apart from Empresa,
 * Revenda, SerieNotaFiscal, TipoTransacao and Contador, which have no counterpart there.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault;

public class PlrApiCargaVeiculoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int NumeroNotaFiscal { get; set; }
    public string SerieNotaFiscal { get; set; }
    public string TipoTransacao { get; set; }
    public int? Contador { get; set; }
    /// <summary>
    /// These ids are strings here but int? in PlrApiCargaVeiculoEnvio, and NumeroNotaFiscal is the
    /// reverse (int here, string there), so copying between the two needs conversion.
    /// </summary>
    public string ConcessionariaId { get; set; }
    public string FilialEntradaVeiculoId { get; set; }
    public string FilialSaidaVeiculoId { get; set; }
    public DateTime? DataEntradaVeiculo { get; set; }
    public DateTime? DataSaidaVeiculo { get; set; }
    public decimal? ValorVendaVeiculo { get; set; }
    public decimal? ValorDespesaVeiculo { get; set; }
    public decimal? ValorMargemVeiculo { get; set; }
    public string TipoVendaVeiculo { get; set; }
    public string VeiculoChassi { get; set; }
    public string VeiculoCodigoExterno { get; set; }
    public string VeiculoMarca { get; set; }
    public string VeiculoModelo { get; set; }
    public int? VeiculoAnoFabricacao { get; set; }
    public int? VeiculoAnoModelo { get; set; }
    public string VeiculoDescricao { get; set; }
    public string VeiculoPlaca { get; set; }
    public string ClienteCpfCnpj { get; set; }
    public string ClienteNome { get; set; }
    public int? ClienteTipoPessoa { get; set; }
    public string ClienteSegmento { get; set; }
    public string VendedorCpfCnpj { get; set; }
    public string VendedorNome { get; set; }
    public int? VendedorTipoPessoa { get; set; }
    public string VendedorCargo { get; set; }
}
