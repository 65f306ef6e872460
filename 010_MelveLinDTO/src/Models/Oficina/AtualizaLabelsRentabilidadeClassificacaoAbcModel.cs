/*
 * Holds two integers, a start and an end month value, for two label captions.
 */
namespace MelveLin.DTO.Models.Oficina
    {
    public class AtualizaLabelsRentabilidadeClassificacaoAbcModel
        {
        public int LblTexto2InicioMesesCaption { get; set; }
        public int LblTexto3FimMesesCaption { get; set; }

        }
    }
