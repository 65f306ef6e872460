/*
 * Holds manufacturer data keyed by CodFabricante. The file defines a status model, an update form
 * that keeps the original code next to the new one, and the pair that brings new data and
 * identifier together. ScaClienteFabricanteModel adds four char flags with no validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadFabricanteBaseModel
    {
        /// <summary>
        /// The range starts at 1, so a code of 0 fails validation.
        /// </summary>
        [Required(ErrorMessage = "O Código do Fabricante é obrigatório. ")]
        [Range(1, 99999999, ErrorMessage = "Identificador de {0} pode ter um entre {1} e {2}. ")]
        [Column("COD_FABRICANTE")]
        public int CodFabricante { get; set; }
    }

    public class ScaCadFabricanteModel : ScaCadFabricanteBaseModel
    {
        [Required(ErrorMessage = "A Situação é obrigatória.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas os caracteres 'A'tivo ou 'I'nativo são permitidos")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadFabricanteUpdateModel : ScaCadFabricanteModel
    {
        public int OriginalCodFabricante { get; set; }

        /// <summary>
        /// OriginalCodFabricante comes from registroOriginal and the rest from registroBase, so the
        /// code itself can be changed.
        /// </summary>
        public ScaCadFabricanteUpdateModel(ScaCadFabricanteModel registroBase, ScaCadFabricanteBaseModel registroOriginal)
        {
            this.OriginalCodFabricante = registroOriginal.CodFabricante;
            base.CodFabricante = registroBase.CodFabricante;
            base.Situacao = registroBase.Situacao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadFabricanteEstruturaUpdateModel
    {
        /// <summary>
        /// Both properties start null; null! only silences nullable warnings, so a caller must set
        /// them before use.
        /// </summary>
        public ScaCadFabricanteModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadFabricanteBaseModel IdentificadorRegistro { get; set; } = null!;
    }

    /// <summary>
    /// These chars carry no annotations, so any value, including '\0', passes validation.
    /// </summary>
    public class ScaClienteFabricanteModel : ScaCadFabricanteBaseModel 
    {
        public char FisJur { get; set; }
        public char CliFor { get; set; }
        public char CliForInativo { get; set; }
        public char Situacao { get; set; }
    }
}
