/*
 * Property bag of int keys, the DesContato string and a char Origem, which reads '\0' when not
 * set. The BuscaProxNumeroTran flag defaults to false.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaPxContatoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public int Cliente { get; set; }
        public int Usuario { get; set; }
        public string DesContato { get; set; }
        public char Origem { get; set; }
        public bool BuscaProxNumeroTran { get; set; }
    }
}
