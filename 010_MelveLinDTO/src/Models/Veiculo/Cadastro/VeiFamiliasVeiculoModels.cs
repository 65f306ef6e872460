/*
 * Full family record in camelCase: the empresa and int familia key, descriptive strings, and
 * nullable settings for familiaGrupo, tempoEstoqueDif, day ranges per colour, IDICarros,
 * classeRENNOTIA and profit values.
 */
namespace MelveLin.DTO.Models.Veiculo.Cadastro
{
    public class VeiFamiliasVeiculoModels
    {
        public int empresa { get; set; }
        public int familia { get; set; }
        public string descricaoFamilia { get; set; }
        public string marca { get; set; }
        public string novoUsado { get; set; }
        public string tipoFamilia { get; set; }
        public int? familiaGrupo { get; set; }
        public char? tempoEstoqueDif { get; set; }
        /// <summary>
        /// The Ini and Fim day counts come in pairs for Preto, Verde, Vermelho, Cinza and Azul,
        /// each nullable; nothing here requires Ini to be at most Fim or keeps the ranges from
        /// overlapping.
        /// </summary>
        public int? quantidadeDiasIniPreto { get; set; }
        public int? quantidadeDiasFimPreto { get; set; }
        public int? quantidadeDiasIniVerde { get; set; }
        public int? quantidadeDiasFimVerde { get; set; }
        public int? quantidadeDiasIniVermelho { get; set; }
        public int? quantidadeDiasFimVermelho { get; set; }
        public int? quantidadeDiasIniCinza { get; set; }
        public int? quantidadeDiasFimCinza { get; set; }
        public int? quantidadeDiasIniAzul { get; set; }
        public int? quantidadeDiasFimAzul { get; set; }
        public string classeRENNOTIA { get; set; }
        public int? IDICarros { get; set; }
        /// <summary>
        /// percentualLucro and valorLucro are independent nullable decimals; the model does not
        /// derive one from the other.
        /// </summary>
        public decimal? percentualLucro { get; set; }
        public decimal? valorLucro { get; set; }
    }
}
