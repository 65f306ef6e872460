/*
 * CacTextoCartaModulo lists whatever rows its query returns, here a canned list from the recording
 * context.
 */
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The letter-template register of a company.
    /// </summary>
    public class CacTextoCartaTests
    {
        [Fact]
        public void A_letter_without_text_is_listed()
        {
            var contexto = ContextoGravado.Novo();
            // Answers are keyed by the type the query asks for; the single row has a null text,
            // which must neither be dropped nor throw.
            contexto.Respostas[typeof(List<CacTextoCartaModel>)] = new List<CacTextoCartaModel> { new CacTextoCartaModel { Texto = null } };

            Assert.Single(ContextoGravado.Modulo<CacTextoCartaModulo>(contexto.Contexto).GetTextoCarta(1));
        }
    }
}
