namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Simova entity; the value is the ENTIDADE stored in SIM_LOG, as SimovaLogModulo.ConsultaLog
    /// decodes it and ObterOpcaoEntidade lists it. Members that name the same entity share its value.
    /// </summary>
    public enum SimovaEntidadeEnum
    {
        Token = 1,
        ParadaMaoDeObra = 2,
        TipoEquipamento = 3,
        ModeloEquipamento = 4,
        /// <summary>
        /// The equipment model; its key is text.
        /// </summary>
        Modelo = ModeloEquipamento,
        Equipamento = 5,
        /// <summary>
        /// The employee (mechanic).
        /// </summary>
        Funcionario = 6,
        DadosTecnico = Funcionario,
        Cliente = 7,
        Servico = 8,
        NumeroPeca = 9,
        OrdemServico = 10,
        OrdemDeServico = OrdemServico,
        ServicoOrdemDeServico = 11,
        PecaOrdemDeServico = 12,
        FuncionarioOrdemDeServico = 13,
        GrupoServico = 14,
        EncerramentoCDT = 15
    }
}
