/*
 * Wraps one image byte array, stored exactly as the constructor receives it.
 */
namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class CheckListConsultorImagwModel
    {
        public byte[]? Image {  get; set; }

        public CheckListConsultorImagwModel(byte[] imagem) 
        {
            this.Image = imagem;
        }
    }
}
