using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Request to schedule a future appointment on a contact's record. No property carries
    /// validation attributes, so zero keys and a null date are accepted at binding.
    /// </summary>
    public class GravarCompromissoFuturoModel
    {
        /// <summary>
        /// Código da Empresa
        /// <br>Campo CAC_FICHA.EMPRESA</br>
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Concessionária
        /// <br>Campo CAC_FICHA.REVENDA</br>
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código do Contato
        /// <br>Campo CAC_FICHA.CONTATO</br>
        /// </summary>
        public long Contato { get; set; }
        /// <summary>
        /// Código da Ficha
        /// <br>Campo CAC_FICHA.FICHA</br>
        /// </summary>
        public long Ficha { get; set; }
        /// <summary>
        /// Data do Próximo Contato
        /// <br>Campo CAC_FICHA.DTA_PROXIMO_CONTATO</br>
        /// </summary>
        public DateTime? DtaProximoContato { get; set; }
        /// <summary>
        /// Descrição do Evento
        /// </summary>
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Example para a model <see cref="GravarCompromissoFuturoModel"/>
    /// </summary>
    public class GravarCompromissoFuturoModelExample : Swashbuckle.AspNetCore.Filters.IExamplesProvider<GravarCompromissoFuturoModel>
    {
        /// <summary>
        /// Retorna um objeto de exemplo que é utilizado na documentação da rota /gravarCompromissoFuturo
        /// </summary>
        /// <returns></returns>
        public GravarCompromissoFuturoModel GetExamples()
        {
            // DtaProximoContato is computed at call time, so the documented sample date shifts
            // every time the documentation is generated, always five days ahead.
            return new GravarCompromissoFuturoModel()
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1,
                DtaProximoContato = DateTime.Now.AddDays(5),
                Descricao = "Teste 1"
            };
        }
    }
}
