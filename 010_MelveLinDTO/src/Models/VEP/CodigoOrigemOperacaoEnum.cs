namespace MelveLin.DTO.Models.VEP
{
    /// <summary>
    /// CodigoOrigem of the VEP portfolio menus that follow the month's contacts (the codes of
    /// IdentificadorBaseAtendimentoModel.IdentificadorOrigem: 82 "VEP - Carteira -> Agenda",
    /// 83 "VEP - Carteira -> Em Andamento", 84 "VEP - Carteira -> Expedição").
    /// </summary>
    public enum CodigoOrigemOperacaoEnum
    {
        AgendaMes = 82,
        EmAndamentoMes = 83,
        EnviadosExpedicaoMes = 84
    }
}
