/*
 * FinValorIndiceBaseModel holds the key of an index value (Empresa, Indice, DtaIndice), and
 * FinValorIndiceModel adds ValIndice. FinValorIndiceEstruturaUpdateModel pairs new data with the
 * identifying key. FinValorIndiceUpdateModel merges such a pair into one object holding both the
 * prior key and the new values.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinValorIndiceBaseModel
    {
        /// <summary>
        /// Range accepts 0 through 999999, so negatives and 1000000 fail with the six-digit
        /// message. Indice below applies the same kind of check with 0 through 99.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("INDICE")]
        public int Indice { get; set; }

        [Required]
        [Column("DTA_INDICE")]
        public DateTime DtaIndice { get; set; }
    }

    public class FinValorIndiceModel : FinValorIndiceBaseModel
    {
        [Required]
        [Column("VAL_INDICE")]
        public decimal ValIndice { get; set; }
    }

    public class FinValorIndiceUpdateModel : FinValorIndiceModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalIndice { get; set; }

        public DateTime OriginalDtaIndice { get; set; }

        /// <summary>
        /// Copies the three key fields from registroOriginal into the Original properties, and the
        /// new key plus ValIndice from registroBase. For example, Indice 3 changed to 4 gives
        /// OriginalIndice 3 and Indice 4. A null argument throws NullReferenceException.
        /// </summary>
        public FinValorIndiceUpdateModel(FinValorIndiceModel registroBase, FinValorIndiceBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa; Empresa = registroBase.Empresa;
            OriginalIndice = registroOriginal.Indice; Indice = registroBase.Indice;
            OriginalDtaIndice = registroOriginal.DtaIndice; DtaIndice = registroBase.DtaIndice;
            ValIndice = registroBase.ValIndice;
        }
    }

    public class FinValorIndiceEstruturaUpdateModel
    {
        public FinValorIndiceModel NovosDadosRegistro { get; set; }

        public FinValorIndiceBaseModel IdentificadorRegistro { get; set; }
    }
}
