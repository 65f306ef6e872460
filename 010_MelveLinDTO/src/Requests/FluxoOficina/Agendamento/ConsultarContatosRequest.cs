/*
 * Defines request shapes for the agenda contact operations, validated through DataAnnotations.
 * AgendaOperadorRequest carries required Empresa, Revenda and user codes, an optional string of
 * selected revenda codes, and a processing date that defaults to the moment of creation.
 * ConsultarContatosRequest and SumarioContatosRequest inherit those fields and add a flag for
 * future appointments; ConsultarContatosRequest also requires a search status from
 * EnumStatusBusca. CancelarAtendimentoRequest stands apart and pairs the logged-in user code with
 * a list of BuscaContatosAndamentoResult entries.
 */
using MelveLin.DTO.Models.CRM;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento
{
    public class ConsultarContatosRequest: AgendaOperadorRequest
    {
        [Required(ErrorMessage = "Status da busca não informado!")]
        public   EnumStatusBusca  StatusBusca           { get; set; }
        public   bool             ExibirAgendamentosFuturos { get; set; }

        /// <summary>
        /// Members carry explicit numbers 0 to 7, so a stored or serialized integer maps to the
        /// same member even if the list is reordered.
        /// </summary>
        public   enum EnumStatusBusca
        {
            NaoComparecidos  = 0,
            Lembrar          = 1,
            PreAgendado      = 2,
            AtualizarKM      = 3,
            Diario           = 4,
            Campanhas        = 5,
            AguardandoPecas  = 6,
            Retencao         = 7
        }
    }


    public class AgendaOperadorRequest
    {
          [Required(ErrorMessage = "Código da empresa não informado!")]
          public   int    CodigoEmpresa                                   { get; set; }
          [Required(ErrorMessage = "Código da revenda não informado!")]
          public   int    CodigoRevenda                                   { get; set; }
          [Required(ErrorMessage = "Código do usuário que iniciou o contato não foi informado!")]
          public   int    CodigoUsuarioAbriuContato                       { get; set; }
          /// <summary>
          /// A plain string holding the selected revenda codes; this type neither parses nor
          /// validates its format.
          /// </summary>
          public   string CodigosRevendasSelecionados                     { get; set; }
          /// <summary>
          /// The initializer runs once per instance, so each request carries the local clock time
          /// of its construction unless the caller or a deserializer assigns another value.
          /// </summary>
          public   DateTime DataProcessamento                             { get; set; } = DateTime.Now;
    }

    public class SumarioContatosRequest: AgendaOperadorRequest
    {
        /// <summary>
        /// Declared again here because SumarioContatosRequest and ConsultarContatosRequest are
        /// siblings under AgendaOperadorRequest, not parent and child.
        /// </summary>
        public   bool            ExibirAgendamentosFuturos { get; set; }
    }
    public class CancelarAtendimentoRequest
    {
          [Required(ErrorMessage = "Código do Usuário não informado!")]
          public int CodigoUsuarioLogado {get; set;}
          /// <summary>
          /// Required fails only when the list is null; an empty list passes validation.
          /// </summary>
          [Required(ErrorMessage = "Lista de Contatos em Andamento não informada!")]
          public List<BuscaContatosAndamentoResult> ContatosAndamentoLista {get; set;}
    }
}
