/*
 * Models financial index records keyed by EMPRESA and INDICE. A base key class is followed by a
 * full model that adds description, period and two optional columns. An update model holds the old
 * key in Original* properties beside the new values. Two lighter response shapes follow: one pairs
 * index number and description with the same column mappings, and one pairs code and description
 * strings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinIndiceFinanceiroBaseModel
    {
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("INDICE")]
        public int Indice { get; set; }
    }

    public class FinIndiceFinanceiroModel : FinIndiceFinanceiroBaseModel
    {
        [Required, MaxLength(40)]
        [Column("DES_INDICE")]
        public string DesIndice { get; set; }

        /// <summary>
        /// Periodo is a non-nullable char, so Required cannot reject it, and an unset value is
        /// '\0'.
        /// </summary>
        [Required]
        [Column("PERIODO")]
        public char Periodo { get; set; }

        [MaxLength(3)]
        [Column("INDEXADOR_FORD")]
        public string? IndexadorFord { get; set; }

        [Column("SIMULACAO_PECAS")]
        public char? SimulacaoPecas { get; set; }
    }

    public class FinIndiceFinanceiroUpdateModel : FinIndiceFinanceiroModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalIndice { get; set; }

        /// <summary>
        /// Old key values from registroOriginal go to OriginalEmpresa and OriginalIndice, and new
        /// ones from registroBase go to Empresa and Indice; the four other columns come only from
        /// registroBase.
        /// </summary>
        public FinIndiceFinanceiroUpdateModel(FinIndiceFinanceiroModel registroBase, FinIndiceFinanceiroBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalIndice = registroOriginal.Indice;
            Indice = registroBase.Indice;

            DesIndice = registroBase.DesIndice;
            Periodo = registroBase.Periodo;
            IndexadorFord = registroBase.IndexadorFord;
            SimulacaoPecas = registroBase.SimulacaoPecas;
        }
    }

    public class FinIndiceFinanceiroEstruturaUpdateModel
    {
        public FinIndiceFinanceiroModel NovosDadosRegistro { get; set; }
        public FinIndiceFinanceiroBaseModel IdentificadorRegistro { get; set; }
    }

    public class ObterListaIndiceFinanceiroRS
    {
        /// <summary>
        /// Property names are lower-case here, unlike FinIndiceFinanceiroModel, while the Column
        /// names and bounds match its INDICE and DES_INDICE.
        /// </summary>
        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("INDICE")]
        public int indice { get; set; }

        [Required, MaxLength(40)]
        [Column("DES_INDICE")]
        public string desIndice { get; set; }
    }

    public class ObterIndexadorMarcaRS
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
