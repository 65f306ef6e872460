/*
 * Change log header numbered by LogCadastros: company, dealer, user, login, table name and
 * friendly name, change type, and two separate date fields, DtaAlteracao and DataAlteracao, each
 * set on its own.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogCadastrosModel
    {
        public int LogCadastros { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public DateTime DtaAlteracao { get; set; }
        public string TipoAlteracao { get; set; }
        public string Tabela { get; set; }
        public DateTime DataAlteracao { get; set; }
        public string Login { get; set; }
        public string TabelaAmigavel { get; set; }
    }
}
