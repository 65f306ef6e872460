namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosRequest
    {
        public string Meses { get; set; }
        public string CodigoMecanico { get; set; }
        public string SelRegistroDepartamento { get; set; }
        public bool NaoConsiderarServicosTerceiros { get; set; }
    }
}
