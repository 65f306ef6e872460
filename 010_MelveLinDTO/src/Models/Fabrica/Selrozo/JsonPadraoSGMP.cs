/*
 * Common request fields inherited by every ToySGMPModel class here: ids for empresa, revenda and
 * usuario, database connection values, processing date, login, and report path and name.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class JsonPadraoSGMP
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string BancoDados { get; set; }
        public string DriverBanco { get; set; }
        public string DataBase { get; set; }
        public string UsuarioOracle { get; set; }
        public string SenhadoBanco { get; set; }
        public string Espelhado { get; set; }
        /// <summary>
        /// Kept as text, so no date parsing happens when it is bound.
        /// </summary>
        public string DataProcessamento { get; set; }
        public string LoginUsuario { get; set; }
        public string PathRelatorio { get; set; }
        public string NomeRelatorio { get; set; }
    }
}
