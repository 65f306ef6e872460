/*
 * Models bank occurrence records mapped to columns such as EMPRESA, BANCO, OCORRENCIA and MOTIVO.
 * The base class holds six validated key fields, and the full model adds four optional columns.
 * The update model joins a full record of new values with a base record naming the row to change,
 * and keeps that row's keys in Original* properties. The structure model holds the same two parts
 * as properties, and the selection response adds two description strings to a full record.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinBancoOcorrenciaBaseModel
    {
        /// <summary>
        /// Required cannot fail on a non-nullable int, so Range is what bounds these keys: 0
        /// through 999999 passes, and 1000000 fails with the six-digit message.
        /// </summary>
        [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("BANCO")]
        public int Banco { get; set; }

        [Required, MaxLength(5)]
        [Column("OCORRENCIA")]
        public string Ocorrencia { get; set; }

        [Required, MaxLength(5)]
        [Column("MOTIVO")]
        public string Motivo { get; set; }

        [Required, Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("TIPO_ACAO")]
        public int TipoAcao { get; set; }
    }

    public class FinBancoOcorrenciaModel : FinBancoOcorrenciaBaseModel
    {
        /// <summary>
        /// These four columns are nullable and carry no validation, so a record may leave any of
        /// them null.
        /// </summary>
        [Column("TIPO_COBRANCA")]
        public char? TipoCobranca { get; set; }

        [Column("DEPARTAMENTO")]
        public int? Departamento { get; set; }

        [Column("ORIGEM")]
        public int? Origem { get; set; }

        [Column("QTD_DIAS_VENCIMENTO")]
        public int? QtdDiasVencimento { get; set; }
    }

    public class FinBancoOcorrenciaUpdateModel : FinBancoOcorrenciaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalBanco { get; set; }
        public string OriginalOcorrencia { get; set; }
        public string OriginalMotivo { get; set; }
        public int OriginalTipoAcao { get; set; }

        /// <summary>
        /// Key fields take Original* values from registroOriginal and current values from
        /// registroBase, so a key can change while the old one still locates the row; the four
        /// optional columns come only from registroBase. A null argument throws
        /// NullReferenceException at the first property read.
        /// </summary>
        public FinBancoOcorrenciaUpdateModel(FinBancoOcorrenciaModel registroBase, FinBancoOcorrenciaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalBanco = registroOriginal.Banco;
            Banco = registroBase.Banco;

            OriginalOcorrencia = registroOriginal.Ocorrencia;
            Ocorrencia = registroBase.Ocorrencia;

            OriginalMotivo = registroOriginal.Motivo;
            Motivo = registroBase.Motivo;

            OriginalTipoAcao = registroOriginal.TipoAcao;
            TipoAcao = registroBase.TipoAcao;

            TipoCobranca = registroBase.TipoCobranca;
            Departamento = registroBase.Departamento;
            Origem = registroBase.Origem;
            QtdDiasVencimento = registroBase.QtdDiasVencimento;
        }
    }

    public class FinBancoOcorrenciaEstruturaUpdateModel
    {
        public FinBancoOcorrenciaModel NovosDadosRegistro { get; set; }
        public FinBancoOcorrenciaBaseModel IdentificadorRegistro { get; set; }
    }

    public class FinBancoOcorrenciaSelecaoResponse : FinBancoOcorrenciaModel
    {
        public string DescTipoAcao { get; set; }
        public string DescTipoCobranca { get; set; }
    }
}
