/*
 * Builds one object from two inputs: a record with the values to write and a base record that
 * supplies the old Material. One instance then carries both the target state and the key that
 * finds the row. All state is set in the constructor and nothing is filled in later.
 */
namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Parameters of the UPDATE of GmaMateriaisConsumoEmp: the new values (registroBase) plus the original key
    /// (Original*, taken from registroOriginal), so the key itself may change.
    /// </summary>
    public class GmaMateriaisConsumoEmpUpdateModel : GmaMateriaisConsumoEmpModel
    {
        /// <summary>
        /// Valor original de Material, que localiza o registro a alterar
        /// </summary>
        public int OriginalMaterial { get; set; }

        /// <summary>
        /// No parameterless constructor is declared, so an instance can only be made from both
        /// records. Passing null for either argument throws NullReferenceException at its first
        /// property read.
        /// </summary>
        public GmaMateriaisConsumoEmpUpdateModel(GmaMateriaisConsumoEmpModel registroBase, GmaMateriaisConsumoEmpBaseModel registroOriginal)
        {
            // Example: registroOriginal.Material 10 and registroBase.Material 12 give
            // OriginalMaterial 10 and Material 12, which moves the key from 10 to 12. If both are
            // 10, the key stays the same.
            this.OriginalMaterial = registroOriginal.Material;
            this.Material = registroBase.Material;
            // Every remaining property is copied from registroBase. A property added to
            // GmaMateriaisConsumoEmpModel but not listed here keeps its default of 0, null, '\0'
            // or DateTime.MinValue.
            this.EmpresaItem = registroBase.EmpresaItem;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.Descricao = registroBase.Descricao;
            this.Grupo = registroBase.Grupo;
            this.SubGrupo = registroBase.SubGrupo;
            this.Categoria = registroBase.Categoria;
            this.DtaCadastro = registroBase.DtaCadastro;
            this.Situacao = registroBase.Situacao;
            this.TipoCadastro = registroBase.TipoCadastro;
            this.ApresentacaoSolicitacao = registroBase.ApresentacaoSolicitacao;
            this.ApresentacaoCompra = registroBase.ApresentacaoCompra;
            this.AprovacaoGrupo = registroBase.AprovacaoGrupo;
            this.Classe = registroBase.Classe;
            this.ConsumoMedio = registroBase.ConsumoMedio;
            this.ControlaAprovacao = registroBase.ControlaAprovacao;
            this.ControlaEstoque = registroBase.ControlaEstoque;
            this.CustoMedio = registroBase.CustoMedio;
            this.DtaAlteracao = registroBase.DtaAlteracao;
            this.Fornecedor = registroBase.Fornecedor;
            this.Obrigatoriedade = registroBase.Obrigatoriedade;
            this.PosicaoFiscal = registroBase.PosicaoFiscal;
            this.PrazoEntrega = registroBase.PrazoEntrega;
            this.TipoServico = registroBase.TipoServico;
            this.UnidadeMedida = registroBase.UnidadeMedida;
            this.Utilizacao = registroBase.Utilizacao;
            this.ValorUltimaCompra = registroBase.ValorUltimaCompra;
        }
    }
}
