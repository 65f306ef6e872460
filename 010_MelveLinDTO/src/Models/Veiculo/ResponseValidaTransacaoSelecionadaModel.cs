/*
 * Reports whether the selected transaction uses asset control.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ResponseValidaTransacaoSelecionadaModel
    {        
        public bool UtilizaControlePatrimonial { get; set; }
    }
}
