/*
 * A diagnostic handler that prints the deserialized model to the console between start and end
 * markers. It blocks for ten seconds in between and logs any exception together with the event
 * name.
 */
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Responses;
using Newtonsoft.Json;
using System;
using System.Threading;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingHandlerTeste : OpenBankingHandlerBase<OpenBankingTesteModel>
    {
        public OpenBankingHandlerTeste(OpenBankingProxyPayloadResponse Prop) : base(Prop) { }

        public override void Run()
        {
            try
            {
                Console.WriteLine("----- INICIEI -----");
                Console.WriteLine(JsonConvert.SerializeObject(model));
                // Blocks the calling thread for 10,000 ms.
                Thread.Sleep(10_000);
                Console.WriteLine("----- FINALIZEI -----");
            }
            catch (Exception e)
            {
                GravaLogErro(e, $"Erro ao processar evento: {eventName}");
            }
        }
    }
}
