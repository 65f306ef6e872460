/*
 * Describes a process by code and description. CarregaAderenciaProcesso extends it with an
 * Aderencia value held as a double.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class CarregaProcessoModel
    {
        public int CodigoProcesso { get; set; }
        public string Descricao { get; set; }
    }

    public class CarregaAderenciaProcesso : CarregaProcessoModel
    {
        public double Aderencia { get; set; }
    }
}
