/*
 * Request and result shapes for periodic-review actions: changing a review's situation, linking or
 * unlinking a contact from a menu click, and querying summary or situation data. None of the types
 * carry validation attributes, so any value binds, and non-nullable strings stay null unless set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class AlteraSituacaoPeriodico
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Kilometragem { get; set; }
        public string Chassi { get; set; }
    }

    public class AlteraSituacaoPeriodicoResult
    {
        public string Mensagem { get; set; }
        /// <summary>
        /// Starts false, so it stays false unless the producer sets it.
        /// </summary>
        public bool AbrirTelaRevisoesPendentes { get; set; } = false;
    }

    public class MenuDesvincularContatoClickRequest
    {
        public int? EmpresaContato { get; set; }
        public int? RevendaContato { get; set; }
        public int Usuario { get; set; }
        public long? Contato { get; set; }
        public string Chassi { get; set; }
        public long Kilometragem { get; set; }
        /// <summary>
        /// Carries the confirmation question text together with the keys of the contact to unlink.
        /// </summary>
        public string  PerguntaDeletarContatoQuilometragem { get; set; }
    }

    public class MenuVincularContatoClickRequest
    {
        public int Usuario { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// TipoRevisao and OrdemServicoSelecionada are strings here, while
        /// ConsultaInfoResumidaFichaPeriodicos holds TipoRevisao as long.
        /// </summary>
        public string TipoRevisao { get; set; }
        public string OrdemServicoSelecionada { get; set; }
    }

    public class ConsultaInfoResumidaFichaPeriodicos
    {
        public long Kilometragem { get; set; } = 0;
        public int? QtdMeses { get; set; }
        public long TipoRevisao { get;  set; } = 0;
        public DateTime? DtaPrevista { get; set; }
    }

    /// <summary>
    /// ConsultaSituacaoItens and ConsultaSituacaoPeriodico share the review type, month count,
    /// kilometrage and date-reset flag. The latter adds the labour code and a kit with its company.
    /// </summary>
    public class ConsultaSituacaoItens
    {
        public int TipoRevisaoServico { get; set; }
        public int? QtdMeses { get; set; }
        public long Kilometragem { get; set; } = 0;
        public char? RevisaoResetaData { get; set; }
    }

    public class ConsultaSituacaoPeriodico
    {
        public string Maodeobra { get; set; }
        public long Kilometragem { get; set; } = 0;
        public int? EmpresaKit { get; set; }
        public int? Kit { get; set; }
        public int TipoRevisaoServico { get; set; }
        public int? QtdMeses { get; set; }
        public char? RevisaoResetaData { get; set; }
    }
}
