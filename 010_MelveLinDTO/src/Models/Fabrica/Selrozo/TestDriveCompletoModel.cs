/*
 * Flat text record of a test drive: driver name, license and validity, plus the tested vehicle's
 * description, color, plate and brand.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class TestDriveCompletoModel
    {
        public string Nome { get; set; }
        public string Habilitacao { get; set; }
        public string Validade { get; set; }
        public string VeiculoTestado { get; set; }
        public string Cor { get; set; }
        public string PLaca { get; set; }
        public string Marca { get; set; }
    }
}
