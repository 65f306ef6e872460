using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Request to transfer a contact to another staff member. DataNovoContato is a string rather
    /// than a DateTime, so its format is not checked at binding.
    /// </summary>
    public class TransferirFichaModel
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
        /// Código do usuario que recebeu o encaminhamento
        /// </summary>
        public int UsuarioEncaminhado { get; set; }
        /// <summary>
        /// Observação do encaminhamento
        /// </summary>
        public string Observacao { get; set; }
        /// <summary>
        /// Data do novo contato
        /// </summary>
        public string DataNovoContato { get; set; }

    }
    /// <summary>
    /// Example para a model <see cref="TransferirFichaModel"/>
    /// </summary>
    public class TransferirFichaModelExample : Swashbuckle.AspNetCore.Filters.IExamplesProvider<TransferirFichaModel>
    {
        /// <summary>
        /// Retorna um objeto de exemplo que é utilizado na documentação da rota /transferirFicha
        /// </summary>
        /// <returns></returns>
        public TransferirFichaModel GetExamples()
        {
            // DataNovoContato is left unset, so the sample shows the transfer without a new
            // contact date.
            return new TransferirFichaModel()
            {
                Contato = 351481,
                Empresa = 1,
                Revenda = 1,
                FormaContato = 1,
                CodigoUsuario = 0,
                UsuarioEncaminhado = 17,
                Observacao = null
            };
        }
    }
}
