namespace MelveLin.DTO.Models.Faturamento
{
    public class CadastroMaquininhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Vendedores { get; set; }
        public int IdPos { get; set; }
    }
}
