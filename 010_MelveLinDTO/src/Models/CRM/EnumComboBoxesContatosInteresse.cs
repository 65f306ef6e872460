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
        Temperatura = 10
    }
}
