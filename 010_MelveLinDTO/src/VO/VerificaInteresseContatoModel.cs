namespace MelveLin.DTO.VO
{
    public class VerificaInteresseContatoModel
    {
    }
}
