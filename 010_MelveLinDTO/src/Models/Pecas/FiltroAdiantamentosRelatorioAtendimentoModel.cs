namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Filter for a customer's advance payments.
/// </summary>
public class FiltroAdiantamentosRelatorioAtendimentoModel
{
    /// <summary>
    /// Empresa
    /// </summary> 
    public int Empresa { get; set; }

    /// <summary>
    /// Revenda
    /// </summary> 
    public int Revenda { get; set; }

    /// <summary>
    /// Cliente que terá os adiantamentos retornados.
    /// </summary> 
    public int Cliente { get; set; }

    /// <summary>
    /// Departamentos da PEÇAS.
    /// </summary> 
    public string Departamentos { get; set; }

    /// <summary>
    /// Retorna a busca feita por revenda para todo o grupo da revenda selecionada.
    /// </summary> 
    public bool UsaAdiantamentosOutrasRevenda { get; set; }
}
