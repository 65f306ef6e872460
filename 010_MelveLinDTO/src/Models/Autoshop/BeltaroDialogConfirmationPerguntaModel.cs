/*
 * Holds the Titulo and Pergunta strings; either is null if the sender leaves it out.
 */
namespace MelveLin.DTO.Models.Autoshop
{
    public class BeltaroDialogConfirmationPerguntaModel
    {
        public string Titulo { get; set; }
        public string Pergunta { get; set; }
    }
}
