/*
 * Checks that CacContatoFAAModulo.GravarContato rejects an incomplete contact with a
 * BeltaroException carrying status 412. All missing-field messages are joined by newlines in a
 * fixed order. A second call checks that an offer text passed with FormataDescricao set stands in
 * for the empty description, so only the initiative message remains.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// Recording a new CRM contact gathers every missing field into one 412 before reading the CAC settings.
    /// </summary>
    public class CacContatoFAATests
    {
        [Fact]
        public void All_missing_fields_are_reported_together_and_the_offer_text_fills_the_description()
        {
            var modulo = new CacContatoFAAModulo();

            // The -1 arguments and the empty description are expected to trip five checks at once.
            // The test then asserts the exact order of their messages.
            var tudo = Assert.Throws<BeltaroException>(() => modulo.GravarContato(1, -1, -1, 0, -1, 0, 0, -1, 1, ""));
            // Only the second argument is -1 here. Because the offer text fills the blank
            // description, the initiative message is expected to be the only one reported.
            var comOferta = Assert.Throws<BeltaroException>(() => modulo.GravarContato(1, -1, 0, 0, 0, 0, 0, 0, 1, "", FormataDescricao: true, InfoOferta: "X"));

            Assert.Equal(412, tudo.GetStatusCode());
            Assert.Equal(string.Join(Environment.NewLine,
                "Preencha a descrição do contato para continuar!",
                "Selecione a iniciativa para continuar!",
                "Selecione uma forma de contato para continuar!",
                "Preencha a origem de tráfego (mídia) para continuar!",
                "Preencha a revenda para continuar!"), tudo.Message);
            Assert.Equal("Selecione a iniciativa para continuar!", comOferta.Message);
        }
    }
}
