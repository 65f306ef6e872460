/*
 * Positional record; if omitted, Tipo defaults to an empty string and TipoDataOs to null.
 */
namespace MelveLin.DTO.Interfaces.VeiculoCompartilhado;

public record BuscaIncidenciaData(string Veiculo, string Formula, int Empresa, int Revenda, int Linha, decimal Percentual, DateTime DataProcessamento, bool Aux, string? Tipo = "", char? TipoDataOs = null);
