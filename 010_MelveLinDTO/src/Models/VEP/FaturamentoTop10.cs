/*
 * Types for the top-ten revenue view: client entries with a chart index, per-client monthly
 * revenue and profit rows, seller and department lookups, and a container with the client list and
 * two chart series.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP;

public class ListaClientes
{
    public long Codigo { get; set; }
    public string Nome { get; set; }
    public int IndiceGrafico { get; set; }
}
    
public class TopLinhaVendedor
{
    /// <summary>
    /// Client code held as a long here, while ListaClientes uses a long Codigo for the same kind of
    /// value.
    /// </summary>
    public long Cliente { get; set; }
    public string Nome { get; set; }
    public double Faturamento { get; set; }
    public double Lucro { get; set; }
    public long AnoMes { get; set; }
}
    
public class Vendedores
{
    public long Vendedor { get; set; }
    public string Nome { get; set; }
    public string NomeDepartamento { get; set; }
}

public class Departamentos
{
    public string NomeDepartamento { get; set; }
}
    
public class FaturamentoTop10Geral
{
    

    /// <summary>
    /// Target-typed new() creates each list empty, so a fresh container has no null collections.
    /// </summary>
    public List<ListaClientes> ListaClientes { get; set; } = new();
    
    public List<TopLinhaVendedor> GraficoClientes { get; set; } = new();
    
    public List<TopLinhaVendedor> GraficoClientesPizza { get; set; } = new();
}
