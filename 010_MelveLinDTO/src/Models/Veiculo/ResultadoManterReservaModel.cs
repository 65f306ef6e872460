/*
 * Holds the outcome of a reservation attempt: whether the vehicle is reserved, plus text and
 * colour for showing its availability.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ResultadoManterReservaModel
    {
       public bool Reservado {  get; set; }
       public string MensagemConfirmacao { get; set; }
       public string DescricaoDisponibilidade { get; set; }
       public string CorDisponibilidade { get; set; }
    }
}
