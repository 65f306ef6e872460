using System;
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe para os atributos da estrutura original da tabela
    /// </summary>
    public class FatProcessoDespesaModel : FatProcessoDespesaBaseModel
    {
        /// <inheritdoc/>
        [Column("DTA_EMISSAO")]
        public DateTime? DtaEmissao { get; set; }
        /// <inheritdoc/>
        [MaxLength(4000)]

        [Column("DESCRICAO")]
        public string? Descricao { get; set; }
        /// <inheritdoc/>
        [Column("VAL_PROCESSO")]
        public decimal? ValProcesso { get; set; }
        /// <inheritdoc/>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        /// <inheritdoc/>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }
        /// <inheritdoc/>
        [Column("DTA_OCORRENCIA")]
        public DateTime? DtaOcorrencia { get; set; }
        /// <inheritdoc/>
        [Column("DEPARTAMENTO")]
        public int? Departamento { get; set; }
        /// <inheritdoc/>
        [Column("USUARIO_AUTORIZANTE")]
        public int? UsuarioAutorizante { get; set; }
        /// <inheritdoc/>
        [Column("VALOR_FATURADO")]
        public decimal? ValorFaturado { get; set; }
        /// <inheritdoc/>
        [Column("NRO_OS")]
        public int? NroOs { get; set; }
        /// <inheritdoc/>
        [Column("SERVICO")]
        public int? Servico { get; set; }
        /// <inheritdoc/>
        [MaxLength(20)]

        [Column("MAODEOBRA")]
        public string? Maodeobra { get; set; }
        /// <inheritdoc/>
        [Column("CLIENTE")]
        public int? Cliente { get; set; }
        /// <inheritdoc/>
        [Column("ORDEM_COMPRA")]
        public int? OrdemCompra { get; set; }
        /// <inheritdoc/>
        [Column("CONVENIO")]
        public int? Convenio { get; set; }
        /// <inheritdoc/>
        [Column("ORIGEM")]
        public int? Origem { get; set; }
        /// <inheritdoc/>
        [Column("VERIFICA_TRIAGEM")]
        public char? VerificaTriagem { get; set; }
        /// <inheritdoc/>
        [Column("VERIFICA_LANCAMENTO")]
        public char? VerificaLancamento { get; set; }
    }

    /// <summary>
    /// Classe para os atributos da estrutura de update da tabela
    /// </summary>
    public class FatProcessoDespesaUpdateModel : FatProcessoDespesaModel
    {

        /// <summary>
        /// Empresa estará em edição e este atributo guarda a referencia original da empresa, para a pesquisa de pk
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Revenda estará em edição e este atributo guarda a referencia original da revenda, para a pesquisa de pk
        /// </summary>
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// NroProcesso estará em edição e este atributo guarda a referencia original do nroProcesso, para a pesquisa de pk
        /// </summary>
        public int OriginalNroProcesso { get; set; }

        /// <summary>
        /// Construtor que recebe os dados atualizados e copia os anteriores para fazer a referencia original e atualizada
        /// </summary>
        /// <param name="registroBase"></param>
        /// <param name="registroOriginal"></param>
        public FatProcessoDespesaUpdateModel(FatProcessoDespesaModel registroBase, FatProcessoDespesaBaseModel registroOriginal)
        {
            // The key is kept twice: the Original* values come from the stored record and are used
            // to find the row, while Empresa, Revenda and NroProcesso take the edited values. A
            // key change therefore needs both arguments, and neither may be null or the first
            // access throws.
            this.OriginalEmpresa = registroOriginal.Empresa;
            // This pair matters when the key itself changes. For example, NroProcesso 10 edited to
            // 12 searches by 10 and writes 12. If both arguments carry the same key, the update
            // targets the same row.
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNroProcesso = registroOriginal.NroProcesso;
            this.NroProcesso = registroBase.NroProcesso;
            // Only the key fields are read from registroOriginal, since its base type exposes
            // nothing else. Every other column comes from registroBase alone, so no old value of
            // them survives.
            this.DtaEmissao = registroBase.DtaEmissao;
            this.Descricao = registroBase.Descricao;
            this.ValProcesso = registroBase.ValProcesso;
            // Situacao is a non-nullable char, so an unset source gives '\0'. [Required] does not
            // reject that value.
            this.Situacao = registroBase.Situacao;
            this.Usuario = registroBase.Usuario;
            this.DtaOcorrencia = registroBase.DtaOcorrencia;
            this.Departamento = registroBase.Departamento;
            this.UsuarioAutorizante = registroBase.UsuarioAutorizante;
            this.ValorFaturado = registroBase.ValorFaturado;
            this.NroOs = registroBase.NroOs;
            this.Servico = registroBase.Servico;
            this.Maodeobra = registroBase.Maodeobra;
            this.Cliente = registroBase.Cliente;
            this.OrdemCompra = registroBase.OrdemCompra;
            this.Convenio = registroBase.Convenio;
            this.Origem = registroBase.Origem;
            this.VerificaTriagem = registroBase.VerificaTriagem;
            // Each property of FatProcessoDespesaModel has to be copied by hand here. A new column
            // that is not added to this list stays at its default, null or zero, in the update
            // model.
            this.VerificaLancamento = registroBase.VerificaLancamento;
        }
    }

    /// <summary>
    /// Model para a estrutura que atualizará o registro 
    /// </summary>
    public class FatProcessoDespesaEstruturaUpdateModel
    {
        /// <summary>
        /// Atributo para guardar os novos dados
        /// </summary>
        public FatProcessoDespesaModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// Campo para guardar a PK que faremos a pesquisa
        /// </summary>
        public FatProcessoDespesaBaseModel IdentificadorRegistro { get; set; }

    }

}
