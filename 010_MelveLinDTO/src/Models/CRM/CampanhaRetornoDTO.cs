namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Keys used to find the customer in the campaign return screen.
    /// </summary>
    public class FiltroCacCampanhaAtendimentoClienteModel
    {
        // ###################  CacCampanhaRetorno.PAS - Linha 498 - Function: "QueryPage01Show"  ################### 
        /// <summary>
        /// Insere o retorno no campo: "edtempresa.Text" pelo: "QryAux3" e "QryAux2"
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Insere o retorno no campo: "edtrevenda.Text" pelo: "QryAux3" e "QryAux2"
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Insere o retorno no campo: "edtcliente.Text" pelo: "QryAux3"
        /// </summary>
        public int Cliente { get; set; }
    }

    /// <summary>
    /// Has no members yet; being internal, it cannot be used outside this assembly.
    /// </summary>
    internal class FirmOrderModel
    {
        // AcesFaturamentoCarro.PAS - Function: "FuncFirmOrder".
        public FirmOrderModel()
        {

        }
    }

    public class StatusFirmOrder
    {
        public string FirmOrder { get; set; }
        public string ChassiConfirmado { get; set; }
        public string Chassi { get; set; }
    }
}
