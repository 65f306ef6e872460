/*
 * Carries one flag, BtnTransacaoEnabled, which is false unless set.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaParametrosPropostaResult
    {
        public bool BtnTransacaoEnabled { get; set; }
    }
}
