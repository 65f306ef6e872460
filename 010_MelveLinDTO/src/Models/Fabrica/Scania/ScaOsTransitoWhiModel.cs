/*
 * Defines a ScaOsTransitoWhi record keyed by SEQUENCIA, with validation attributes bounding each
 * column. The update model copies all nine columns from the new data and keeps the previous key in
 * OriginalSequencia, so the key can change in the same update.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using MelveLin.Utils;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOsTransitoWhiBaseModel
    {
        /// <summary>
        /// Range caps the key at twelve digits; 999999999999 is larger than an int, so the long
        /// bounds convert to the double overload and the check is done in doubles.
        /// </summary>
        [Column("SEQUENCIA"), Required(ErrorMessage = "O campo Sequencia é obrigatório."), Range(0, 999999999999, ErrorMessage = "Campo Sequencia pode ter no máximo de 12 digitos")]       
        public long Sequencia { get; set; }
    }

    public class ScaOsTransitoWhiModel : ScaOsTransitoWhiBaseModel
    {
        [Column("DATA_HORA"), Required(ErrorMessage = "O campo DataHora é obrigatório.")]        
        public DateTime DataHora { get; set; }

        [Column("NUMERO_OS"), Range(0, 9999999, ErrorMessage = "Campo NumeroOs pode ter no máximo de 7 digitos")]       
        public int? NumeroOs { get; set; }

        /// <summary>
        /// RegularExpressionAttribute needs the pattern to match the whole value, so Movimento is
        /// valid only as a single A, F, R or G.
        /// </summary>
        [Column("MOVIMENTO"), Required(ErrorMessage = "O Movimento é obrigatório."), RegularExpression("[AFRG]", ErrorMessage = "Apenas um caracter: A –> Aberta F –> Faturada R –> Reabertura G –> Fechamento de Processo de Garantia são permitidos.")]
        public char Movimento { get; set; }

        [Column("STATUS"), Required(ErrorMessage = "O Status é obrigatório."), Range(0, 2, ErrorMessage = "Campo Status pode ser 0 - Não Lido, 1 - Integrado ou 2 - Erro Integração")]        
        public int Status { get; set; }

        [Column("DATA_HORA_ALTERACAO")]        
        public DateTime? DataHoraAlteracao { get; set; }

        /// <summary>
        /// Null passes Range, so the lot number may be absent, but any value given must lie between
        /// 1 and 9999999999, which rejects zero.
        /// </summary>
        [Column("NUMERO_LOTE"), Range(1, 9999999999, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        public long? NumeroLote { get; set; }

        [Column("EMPRESA"), Range(0, 999999, ErrorMessage = "Campo Empresa pode ter no máximo de 6 digitos")]
        public int? Empresa { get; set; }

        [Column("REVENDA"), Range(0, 99, ErrorMessage = "Campo Revenda pode ter no máximo de 2 digitos")]
        public int? Revenda { get; set; }
    }

    public class ScaOsTransitoWhiUpdateModel : ScaOsTransitoWhiModel
    {
        public long OriginalSequencia { get; set; }
        /// <summary>
        /// Every column is copied from registroBase; registroOriginal contributes only its
        /// Sequencia, which still identifies the stored row after Sequencia changes.
        /// </summary>
        public ScaOsTransitoWhiUpdateModel(ScaOsTransitoWhiModel registroBase, ScaOsTransitoWhiBaseModel registroOriginal)
        {
            OriginalSequencia = registroOriginal.Sequencia;
            Sequencia = registroBase.Sequencia;
            DataHora = registroBase.DataHora;
            NumeroOs = registroBase.NumeroOs;
            Movimento = registroBase.Movimento;
            Status = registroBase.Status;
            DataHoraAlteracao = registroBase.DataHoraAlteracao;
            NumeroLote = registroBase.NumeroLote;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
        }
    }
}
