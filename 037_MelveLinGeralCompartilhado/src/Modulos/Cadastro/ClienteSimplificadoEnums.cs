namespace MelveLin.Geral.Compartilhado.Modulos.Cadastro
{
    /// <summary>
    /// Person type of the simplified customer register (ParametrosCadastrarCliente.TipoPessoa; -1 is
    /// "no type sent", 3 the foreign customer of the imported invoices).
    /// </summary>
    public enum TipoPessoaFisicaJuridica
    {
        // codes made out: no file shows them; set to the database's values
        NAO_INFORMADO = 0,
        PESSOA_FISICA = 1,
        PESSOA_JURIDICA = 2
    }

    /// <summary>
    /// Marital state codes of FAT_PESSOA_FISICA.ESTADO_CIVIL (the list of FatClienteModulo.TipoEstadoCivil).
    /// </summary>
    public enum EstadoCivilCliente
    {
        Solteiro = 1,
        Casado_com_comunhao_de_bens = 2,
        Casado_com_comunhao_parcial_de_bens = 3,
        Casado_com_separacao_de_bens = 4,
        Viuvo = 5,
        Desquitado = 6,
        Divorciado = 7,
        Separado = 8,
        Outros = 9
    }
}
