/*
 * Carries a per-form setting keyed by company, dealer, form name and user, in a read shape and in
 * a write shape that adds a configuration payload. Both constructors start contador at 0.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GetGerDefaultModel
    {
        public GetGerDefaultModel()
        {
            contador = 0;
        }
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string formulario { get; set; }
        public int usuario { get; set; }
        public int contador { get; set; }
    }
    public class PostGerDefaultModel
    {
        public PostGerDefaultModel() {
            contador = 0;
        }
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string formulario { get; set; }
        public int usuario { get; set; }
        /// <summary>
        /// Typed object, so any configuration shape can be carried without a fixed schema.
        /// </summary>
        public object configuracao { get; set; }
        public int contador { get; set; }
    }
}
