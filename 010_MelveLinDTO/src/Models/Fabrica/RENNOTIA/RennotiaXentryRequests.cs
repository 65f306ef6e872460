using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Registro de RENNOTIA_PROCESSO_XENTRY: TipoJob 'P' (pré-atendimento, por contato),
    /// 'O' (orçamento) ou 'S' (ordem de serviço)
    /// </summary>
    public class InsereRennotiaXentry
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdInterno { get; set; }
        public string TipoJob { get; set; }
        public string Operacao { get; set; }
        public string Situacao { get; set; }
        public long? Contato { get; set; }
        public int? NroOrcamento { get; set; }
        public int? NroOs { get; set; }
        public DateTime DataUltAtualizacao { get; set; }
    }

    /// <summary>
    /// Reenvio de um job ao XEntry: TipoJob 0 (contato), 1 (orçamento) ou 2 (ordem de serviço)
    /// </summary>
    public class RequestInsereProcessoXentryAlternativo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoJob { get; set; }
        public string Operacao { get; set; }
        public int? NroOrcamento { get; set; }
        public long? Contato { get; set; }
        public int? NroOs { get; set; }
        public DateTime DataHora { get; set; }
    }

    /// <summary>
    /// Alteração manual do controle do job (Situacao 'D' = DMS, 'P' = Portal XEntry), registrada
    /// no painel do XEntry
    /// </summary>
    public class InserePainelXEntry
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoJob { get; set; }
        public string Situacao { get; set; }
        public string IdInterno { get; set; }
        public int? NroOs { get; set; }
        public int? NroOrcamento { get; set; }
        public long? Contato { get; set; }
        public string OrderId { get; set; }
        public string Mensagem { get; set; }
    }

    /// <summary>
    /// Item de uma lista fixa de classificações (código e descrição)
    /// </summary>
    public class RetornaClassificacaoFixa
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
    }
}
