namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// The 'S'/'N' indicator of the char flag columns (UTILIZA_PRE_RESERVA, BLOQ_VENDA_VEIC_OS_INT,
/// GER_APROVACAO.APROVADO...), compared with the columns as (int) or (char).
/// </summary>
public enum IndicadorSimNao
{
    SIM = 'S'
}
