/*
 * Holds validated data for warranty-set records keyed by IdCgarantia (0 to 99). The full model
 * adds manufacturer code, set code, description and A/I status, and the list variant also carries
 * the manufacturer name. For changes, the new-data/identifier pair and the update model carry the
 * original key alongside the new values. ScaCadConjuntoGarantiaPesquisaCodModel holds just a
 * manufacturer code and a set code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadConjuntoGarantiaBaseModel
    {
        [Required]
        [Range(0, 99, ErrorMessage = "Identificador de IdCgarantia pode ter um máximo de 2 digitos")]
        [Column("ID_CGARANTIA")]
        public int IdCgarantia { get; set; }

    }

    public class ScaCadConjuntoGarantiaModel : ScaCadConjuntoGarantiaBaseModel
    {
        /// <summary>
        /// In the message, {0}, {1} and {2} are filled with the member name, 0 and 99999999.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "O identificador de {0} pode ter um valor entre {1} e {2}. ")]
        [Column("COD_FABRICANTE")]
        public int CodFabricante { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text; StringLength then allows at most
        /// 3 characters, so "ABCD" fails.
        /// </summary>
        [Required(ErrorMessage = "O Código Conjunto Garantia é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_CGARANTIA")]
        public string? CodCgarantia { get; set; }

        [Required(ErrorMessage = "A Descrição é obrigatória.")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DESCRICAO_CGARANTIA")]
        public string? DescricaoCgarantia { get; set; }

        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]",
            ErrorMessage = "Apenas um caracter: A -> Ativo ou I -> Inativo são permitidos. ")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadConjuntoGarantiaListaModel : ScaCadConjuntoGarantiaModel
    {
        /// <summary>
        /// The property name differs from its column, so this value maps to NOME.
        /// </summary>
        [Column("NOME")]
        public string? Fabricante { get; set; }
    }

    public class ScaCadConjuntoGarantiaUpdateModel : ScaCadConjuntoGarantiaModel
    {
        public int OriginalIdCgarantia { get; set; }

        /// <summary>
        /// Takes the new values from registroBase and only IdCgarantia from registroOriginal, so
        /// the key itself can change within one update. An original of 3 and a new value of 4 give
        /// OriginalIdCgarantia 3 and IdCgarantia 4.
        /// </summary>
        public ScaCadConjuntoGarantiaUpdateModel(ScaCadConjuntoGarantiaModel registroBase, ScaCadConjuntoGarantiaBaseModel registroOriginal)
        {
            this.OriginalIdCgarantia = registroOriginal.IdCgarantia;
            base.IdCgarantia = registroBase.IdCgarantia;
            base.CodFabricante = registroBase.CodFabricante;
            base.CodCgarantia = registroBase.CodCgarantia;
            base.DescricaoCgarantia = registroBase.DescricaoCgarantia;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadConjuntoGarantiaEstruturaUpdateModel
    {
        public ScaCadConjuntoGarantiaModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadConjuntoGarantiaBaseModel IdentificadorRegistro { get; set; } = null!;
    }

    /// <summary>
    /// Uses the same bounds as the matching fields of ScaCadConjuntoGarantiaModel, without the key,
    /// description or status.
    /// </summary>
    public class ScaCadConjuntoGarantiaPesquisaCodModel
    {
        [Required(ErrorMessage = "O Código do Fabricante é obrigatório.")]
        [Range(0, 99999999, ErrorMessage = "O identificador de {0} pode ter um valor entre {1} e {2}. ")]
        [Column("COD_FABRICANTE")]
        public int CodFabricante { get; set; }

        [Required(ErrorMessage = "O Código Conjunto Garantia é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_CGARANTIA")]
        public string? CodCgarantia { get; set; }
    }
}
