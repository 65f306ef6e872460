/*
 * Maps warranty-status records to database columns through Column attributes and checks them with
 * DataAnnotations. ScaClawStatusGarantiaBaseResult holds only the key, and
 * ScaClawStatusGarantiaResult adds the data columns. ScaClawStatusGarantiaUpdateResult copies a
 * data record and also keeps the key of a second record in OriginalIdStatusGarantia.
 * ScaClawStatusGarantiaEstruturaUpdateResult carries the same two inputs as plain properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    /// <summary>
    /// Holds only the key, so it can name a record without any of its other columns.
    /// </summary>
    public class ScaClawStatusGarantiaBaseResult
    {
        /// <summary>
        /// This Range uses doubles and allows 0 to 9,999,999,999, that is ten digits. Required
        /// cannot fail on a non-nullable long, so Range is what limits the value.
        /// </summary>
        [Required]
        [Range(0, 9.999999999E+09, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        [Column("ID_STATUS_GARANTIA")]
        public long IdStatusGarantia { get; set; }
    }

    public class ScaClawStatusGarantiaResult : ScaClawStatusGarantiaBaseResult
    {

        /// <summary>
        /// Company code is limited to 0..999999. Required adds nothing here because an int is never
        /// null.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Dealer code is limited to two digits, 0..99.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable DateTime; an unset value is DateTime.MinValue.
        /// </summary>
        [Required]
        [Column("DATA_STATUS")]
        public DateTime DataStatus { get; set; }

        [Column("NUMERO_OS")]
        public long? NumeroOs { get; set; }

        /// <summary>
        /// Held as a nullable int here, while the other results in this namespace keep the chassis
        /// as text.
        /// </summary>
        [Column("CHASSI")]
        public int? Chassi { get; set; }

        [Column("TIPO")]
        public char? Tipo { get; set; }

        [Column("RR_CAMPANHA")]
        public int? RrCampanha { get; set; }

        [MaxLength(50)]
        [Column("PECA_DANIFICADA")]
        public string PecaDanificada { get; set; }

        [Column("COD_FALHA")]
        public int? CodFalha { get; set; }

        [MaxLength(2000)]
        [Column("DESCRICAO_DA_FALHA")]
        public string DescricaoDaFalha { get; set; }

        [Column("DATA_RECLAMACAO")]
        public DateTime? DataReclamacao { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text, and MaxLength caps the code at
        /// three characters, so "OK1" passes and "OK12" fails.
        /// </summary>
        [Required]
        [MaxLength(3)]
        [Column("COD_RESULTADO")]
        public string CodResultado { get; set; }

        [Required]
        [MaxLength(2000)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [MaxLength(2000)]
        [Column("RESPOSTA")]
        public string Resposta { get; set; }

        [Column("NF_CREDITO")]
        public long? NfCredito { get; set; }

        [Column("DATA_NF_CREDITO")]
        public DateTime? DataNfCredito { get; set; }
    }

    public class ScaClawStatusGarantiaUpdateResult : ScaClawStatusGarantiaResult
    {
        public long OriginalIdStatusGarantia { get; set; }

        /// <summary>
        /// Copies every data column from registroBase and takes only the key from registroOriginal.
        /// The result therefore holds the new values, including a possibly different
        /// IdStatusGarantia, together with the other record's key. A null argument throws
        /// NullReferenceException. A property added later to ScaClawStatusGarantiaResult must also
        /// be copied here, or it stays at its default.
        /// </summary>
        public ScaClawStatusGarantiaUpdateResult(
            ScaClawStatusGarantiaResult registroBase, 
            ScaClawStatusGarantiaBaseResult registroOriginal)
        {
            OriginalIdStatusGarantia = registroOriginal.IdStatusGarantia;

            IdStatusGarantia = registroBase.IdStatusGarantia;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            DataStatus = registroBase.DataStatus;
            NumeroOs = registroBase.NumeroOs;
            Chassi = registroBase.Chassi;
            Tipo = registroBase.Tipo;
            RrCampanha = registroBase.RrCampanha;
            PecaDanificada = registroBase.PecaDanificada;
            CodFalha = registroBase.CodFalha;
            DescricaoDaFalha = registroBase.DescricaoDaFalha;
            DataReclamacao = registroBase.DataReclamacao;
            CodResultado = registroBase.CodResultado;
            Descricao = registroBase.Descricao;
            Resposta = registroBase.Resposta;
            NfCredito = registroBase.NfCredito;
            DataNfCredito = registroBase.DataNfCredito;
        }
    }

    /// <summary>
    /// Groups new values with an identifying key, the same two inputs that the
    /// ScaClawStatusGarantiaUpdateResult constructor takes.
    /// </summary>
    public class ScaClawStatusGarantiaEstruturaUpdateResult
    {
        public ScaClawStatusGarantiaResult NovosDadosRegistro { get; set; }
        public ScaClawStatusGarantiaBaseResult IdentificadorRegistro { get; set; }
    }
}
