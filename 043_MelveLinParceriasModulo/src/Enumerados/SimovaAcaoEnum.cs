namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// What SimovaComunicacaoModulo.AtualizaConsultaRegistroBancoDados does with the local sync row
    /// of a record: read it, write the Simova ID and state after a send, or mark it deactivated.
    /// </summary>
    public enum SimovaAcaoEnum
    {
        Consulta = 1,
        Atualiza = 2,
        Inativa = 3
    }
}
