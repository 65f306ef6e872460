/*
 * One named attribute of a company's stock item, with id, data id, type, value and format all held
 * as strings.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoqueAttributesModel
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public string Id { get; set; }
        public string DataId { get; set; }
        public string DataType { get; set; }
        public string DataValue { get; set; }
        public string Format { get; set; }
        public string Name { get; set; }
    }
}
