/*
 * Defines the log search inputs. These are a severity filter validated to 0–7 with a search kind
 * of 'E' or 'M', a broad log search whose fields are all optional, and a per-user search over
 * company and dealer text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.SisLog
{
    public class SisLogFiltroSeveridadeModel
    {
        [Range(0, 7)]
        public int Severidade { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so only 'E' or 'M' passes; a char always has a
        /// value, and the default '\0' does not match.
        /// </summary>
        [RegularExpression("[EM]")]
        public char TipoPesquisa { get; set; }
    }

    public class SisLogPesquisaRequest
    {
        public string? Empresa { get; set; }
        public string? Revenda { get; set; }
        public string? Usuario { get; set; }
        public int? Processo { get; set; }
        public string? Operacao { get; set; }
        public string? Descricao { get; set; }
        public long? Sequencia { get; set; }
        public DateTime? DataInicioRegistroLog { get; set; }
        public DateTime? DataFinalRegistroLog { get; set; }
        public List<char>? Detalhes { get; set; }
        public SisLogFiltroSeveridadeModel? Severidade { get; set; }
        /// <summary>
        /// Yields null when no severity object is set and its number otherwise; for example,
        /// Severidade { Severidade = 3 } gives 3.
        /// </summary>
        public int? FiltraSeveridade => Severidade != null ? Severidade.Severidade : null;
    }
    public class SelRegistroPesquisaUsuarioRequest
    {
        public string? Empresas { get; set; }
        public string? Revendas { get; set; }
        public int Usuario { get; set; }
    }
}
