/*
 * Carries one unvalidated request with its keys, a Motivo code, a comment, an activity code and an
 * optional DtaReagendamento, plus a Swagger example builder.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class ContatoNaoRealizadoModel
    {
        public long Contato { get; set; }
        
        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }
        
        public int Motivo { get; set; }
        
        public string Comentario { get; set; }

        public string CodAtividade { get; set; }

        public DateTime? DtaReagendamento { get; set; }

        public int CodigoUsuario { get; set; }
    }

    /// <summary>
    /// DtaReagendamento is DateTime.Now plus one day, so the sample date moves every time the
    /// example is built; CodigoUsuario is set explicitly to 0.
    /// </summary>
    public class ContatoNaoRealizadoModelExample : IExamplesProvider<ContatoNaoRealizadoModel>
    {
        public ContatoNaoRealizadoModel GetExamples()
        {
            return new ContatoNaoRealizadoModel
            {
                Contato = 47837,
                Ficha = 1300113,
                Empresa = 1,
                Revenda = 1,
                Motivo = 520,
                Comentario = "Comentario do cliente",
                CodAtividade = "FWP",
                CodigoUsuario = 0,
                DtaReagendamento = DateTime.Now.AddDays(1)
            };
        } 
    }
}
