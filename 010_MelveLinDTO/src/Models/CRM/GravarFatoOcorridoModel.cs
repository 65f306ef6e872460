using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Request to record an event that happened on a contact's record. No validation attributes, so
    /// zero codes and an empty description pass model binding.
    /// </summary>
    public class GravarFatoOcorridoModel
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
        /// Forma de Contato
        /// <br>Campo CAC_FICHA_H.FORMA_CONTATO</br>
        /// </summary>
        public int FormaContato { get; set; }
        /// <summary>
        /// Código do usuario
        /// <br>Campo CAC_FICHA_H.USUARIO</br>
        /// </summary>
        public int CodigoUsuario { get; set; }
        /// <summary>
        /// Observação
        /// </summary>
        public string Descricao { get; set; }
        /// <summary>
        /// Código do Resultado do atendimento
        /// </summary>
        public int Resultado { get; set; }
    }
    /// <summary>
    /// Example para a model <see cref="GravarFatoOcorridoModel"/>
    /// </summary>
    public class GravarFatoOcorridoModelExample : Swashbuckle.AspNetCore.Filters.IExamplesProvider<GravarFatoOcorridoModel>
    {
        /// <summary>
        /// Retorna um objeto de exemplo que é utilizado na documentação da rota /gravarFatoOcorrido
        /// </summary>
        /// <returns></returns>
        public GravarFatoOcorridoModel GetExamples()
        {
            // CodigoUsuario and Resultado are zero and Descricao is empty in the sample; these are
            // the defaults a client gets by omitting the fields.
            return new GravarFatoOcorridoModel()
            {
                Contato = 351481,
                Ficha = 12,
                Empresa = 1,
                Revenda = 1,
                FormaContato = 1,
                CodigoUsuario = 0,
                Resultado = 0,
                Descricao = ""
            };
        }
    }
}
