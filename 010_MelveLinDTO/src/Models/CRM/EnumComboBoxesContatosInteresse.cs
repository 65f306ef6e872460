namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Values match combo box indexes, so do not reorder.
    /// </summary>
    public enum EnumComboBoxesContatosInteresse
    {
        Sexo = 0,
        Situacao = 1,
        Iniciativa = 2,
        Origem = 3,
        MotivoDoContato = 4,
        SituacaoComplementar = 5,
        MaiorUtilizacao = 6,
        PrincipalUsuario = 7,
        TipoSms = 8,
        Sistematica = 9,
        Temperatura = 10,
        // The same combos under the names the contact modules and controllers give them
        // (ContatosInteressesModulo lists them in this order; the values follow the order and the
        // items of each list: Ativo/Passivo, attendance types, traffic-origin subtypes, who uses
        // the vehicle, what it is used for, consortium draw, sistematica, temperature).
        AtivoPassivo = Iniciativa,
        TipoSubtipoAtendimento = MotivoDoContato,
        MotivoContato = MotivoDoContato,
        SubtipoOrigensTrafego = SituacaoComplementar,
        TipoFrota = MaiorUtilizacao,
        TipoPessoaContato = PrincipalUsuario,
        SituacaoContemplacao = TipoSms,
        TipoSMS = TipoSms,
        TipoSistematicaContato = Sistematica,
        RadioButtonSistematica = Sistematica,
        RadioButtonTemperatura = Temperatura
    }
}
