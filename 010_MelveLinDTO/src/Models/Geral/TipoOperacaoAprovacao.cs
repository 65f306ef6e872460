namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// GER_APROVACAO.TIPO_OPERACAO of an approval, written as (char).
/// </summary>
public enum TipoOperacaoAprovacao
{
    // codes made out: no file shows them; set to the database's values
    // (a vehicle sale's approval; the same checks request theirs with transacao 'V')
    OsVeiculoDeterminada = 'V'
}
