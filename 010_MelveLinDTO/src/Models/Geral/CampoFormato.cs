/*
 * Describes a field by nome and tipo, with an optional campo that takes precedence over nome when
 * the field is read.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CampoFormato
    {
        private string campo;
        public string nome { get; }
        public string tipo { get; }
        /// <summary>
        /// This falls back to nome while campo is null. For example, new CampoFormato("a", "int")
        /// returns "a" until setCampo("b") is called.
        /// </summary>
        public string getCampo()
        {
            return campo != null ? campo : nome;
        }
        /// <summary>
        /// Passing null restores the fallback to nome.
        /// </summary>
        public void setCampo(string campo)
        {
            this.campo = campo;
        }

        public CampoFormato(string nome, string tipo, string campo = null)
        {
            this.nome = nome;
            this.tipo = tipo;
            this.campo = campo;
        }
    }
}
