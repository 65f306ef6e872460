/*
 * Supplies sample request objects to Swashbuckle through IExamplesProvider<T>, each class building
 * one model in GetExamples. Every call returns a new instance, and members not named in an
 * initializer keep their defaults of zero, null or DateTime.MinValue. The file spans two
 * namespaces, so the second one repeats its using inside its own block.
 */
using Swashbuckle.AspNetCore.Filters;
using System;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    /// <summary>
    /// Documentation example of the qualification filter.
    /// </summary>
    public class FiltroQualificacaoModelExample : IExamplesProvider<FiltroQualificacaoModel>
    {
        public FiltroQualificacaoModel GetExamples()
        {
            // Only the four key fields are set, and the same values recur in the other samples so
            // that they line up with one another.
            return new FiltroQualificacaoModel
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1
            };
        }
    }

    /// <summary>
    /// Documentation example of a qualification update.
    /// </summary>
    public class AtualizaQualificacaoModelExample : IExamplesProvider<AtualizaQualificacaoModel>
    {
        public AtualizaQualificacaoModel GetExamples()
        {
            // Usuario is set to 0 explicitly, the same as its default; the nullable MotivoCompra
            // and AvaliacaoUsado stay null.
            return new AtualizaQualificacaoModel
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1,
                FormaContato = 1,
                Comentario = "Comentario do cliente",
                Usuario = 0
            };
        }
    }

    /// <summary>
    /// Documentation example of a plate-registration forecast update.
    /// </summary>
    public class AtualizaPrevisaoEmplacamentoModelExample : IExamplesProvider<AtualizaPrevisaoEmplacamentoModel>
    {
        public AtualizaPrevisaoEmplacamentoModel GetExamples()
        {
            // DataOperacao is DateTime.Now.AddDays(1), read on each call, so the sample shifts
            // with the server clock and carries a time of day.
            return new AtualizaPrevisaoEmplacamentoModel
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1,
                DataOperacao = DateTime.Now.AddDays(1),
                FormaContato = 1,
                CodigoUsuario = 0
            };
        }
    }
}

namespace MelveLin.DTO.Models.Geral
{
    using Swashbuckle.AspNetCore.Filters;

    /// <summary>
    /// Documentation example of the not-attended reasons filter.
    /// </summary>
    public class SelecionarGerMotivoNaoAtendimentoModelExample : IExamplesProvider<SelecionarGerMotivoNaoAtendimentoModel>
    {
        public SelecionarGerMotivoNaoAtendimentoModel GetExamples()
        {
            // Ficha is written as the string "12" here, while the CRM models hold Ficha as a long.
            return new SelecionarGerMotivoNaoAtendimentoModel
            {
                Empresa = 1,
                Revenda = 1,
                Ficha = "12"
            };
        }
    }
}
