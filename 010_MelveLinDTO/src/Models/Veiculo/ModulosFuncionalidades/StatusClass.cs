/*
 * Status block shared by the three Retorno classes, with a numeric Codigo, a Descricao and a
 * Versao.
 */
namespace MelveLin.DTO.Models.Veiculo.ModulosFuncionalidades
{
    public class StatusClass
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Versao { get; set; }
    }
}
