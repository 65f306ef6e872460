using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Classe responsável por representar um VeiPropostaPedido.
    /// </summary>
    public class VeiPropostaPedidoModel
    {
        ///<inheritdoc cref="int"/>
        [Required()]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }

        ///<inheritdoc cref="char"/>
        [Required()]
        public char Situacao { get; set; }
    }
}
