/*
 * Carries a single vehicle from a vehicle search to the mobile client as plain auto-properties
 * with no logic. Reference-typed members, including both lists, stay null until the producer sets
 * them.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class BuscarVeiculosVeiculoResponse
{
    public string CodigoVeiculo { get; set; }
    public string Chassi { get; set; }
    public int AnoFabricacao { get; set; }
    public int AnoModelo { get; set; }
    public string CodigoModelo { get; set; }
    public string DescricaoModelo { get; set; }
    /// <summary>
    /// Price and mileage are whole ints, so any fractional amount has to be dropped before it is
    /// assigned here.
    /// </summary>
    public int Preco { get; set; }
    public int Quilometragem { get; set; }
    public string CorExterna { get; set; }
    public string CodigoFilial { get; set; }
    public string NomeFilial { get; set; }
    public int DiasEmEstoque { get; set; }
    public string CodigoCatalogo { get; set; }
    public string DescricaoBandeira { get; set; }
    public string DescricaoFamilia { get; set; }
    public string DescricaoCombustivel { get; set; }
    public string Placa { get; set; }
    public string VagaEstoque { get; set; }
    public string PedidoFabrica { get; set; }
    public string NovoUsado { get; set; }
    public string DescricaoSituacao { get; set; }
    public string DescricaoDisponibilidade { get; set; }
    public string CorDisponibilidade { get; set; }
    public List<string> DescricoesOpcionais { get; set; }
    public string FotoCapa { get; set; }
    /// <summary>
    /// Photos are typed as object, so how they serialize depends entirely on the instances the
    /// producer puts in the list.
    /// </summary>
    public List<object> FotosVeiculo { get; set; }
}
