/*
 * Defines log entry shapes in three layers. SisLogBaseModel holds the optional Empresa, Revenda
 * and Usuario codes plus process, operation and text. SisLogModel adds the sequence, timestamp,
 * severity and a details flag. SisLogDetalhesModulo adds optional exception and request/response
 * records, each carrying its own Sequencia.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.SisLog
{
    public class SisLogBaseModel
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? Usuario { get; set; }
        public EnumListaProcessos Processo { get; set; }
        public int Operacao { get; set; }
        public string Descricao { get; set; }
    }
    public class SisLogModel : SisLogBaseModel
    {
        public long Sequencia { get; set; }
        public DateTime DataRegistroLog { get; set; }
        /// <summary>
        /// Range and RegularExpression take effect only when DataAnnotations validation runs; plain
        /// assignment accepts any value. Severidade must be 0 to 7 inclusive, so 8 fails.
        /// </summary>
        [Range(0, 7)]
        public int Severidade { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole string form of the char, so only N, X, J
        /// or A pass.
        /// </summary>
        [RegularExpression("[NXJA]")]
        public char Detalhes { get; set; }
    }

    public class SisLogExcecaoModel
    {
        public long Sequencia { get; set; }
        public string StackTrace { get; set; }
        public string InnerException { get; set; }
        public string MessageException { get; set; }
        public string RaiseOperation { get; set; }
        public string Parametros { get; set; }
    }

    public class SisLogJsonModel
    {
        public long Sequencia { get; set; }
        public string RequestBody { get; set; }
        public string RequestHeader { get; set; }
        public string ResponseBody { get; set; }
        public string EndPoint { get; set; }
        public string Metodo { get; set; }
        public int StatusCode { get; set; }
    }
    public class SisLogDetalhesModulo : SisLogModel
    {
        public SisLogExcecaoModel DetalhesExcecao { get; set; }
        public SisLogJsonModel DetalhesJson { get; set; }

    }
}
