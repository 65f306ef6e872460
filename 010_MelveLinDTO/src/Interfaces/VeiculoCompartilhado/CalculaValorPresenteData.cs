/*
 * Positional record grouping eight immutable values, including a decimal amount and two dates.
 */
using System;

namespace MelveLin.DTO.Interfaces.VeiculoCompartilhado;

public record CalculaValorPresenteData(int Empresa, int Revenda, int Indice, string Incidencia, string Veiculo, decimal Valor, DateTime Data1, DateTime Data2);
