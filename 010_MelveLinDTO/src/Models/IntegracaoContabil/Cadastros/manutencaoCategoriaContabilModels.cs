/*
 * Carries an empresa and categoria integer pair with its descricaoCategoria text, all in
 * lower-camel names.
 */
namespace MelveLin.DTO.Models.IntegracaoContabil.Cadastros
{
    public class manutencaoCategoriaContabilModels
    {
        public int empresa { get; set; }
        public int categoria { get; set; }
        public string descricaoCategoria { get; set; }
    }
}
