/*
 * Holds one ComponentesVisiveis settings object per client form field, such as Nome, CEP, the
 * phone parts, the emails and the documents. Every property is marked so Json.NET omits it from
 * output while it is null, so a serialized instance lists only the fields that were set. The
 * constructor decides which properties start populated. By default it creates 22 of them and
 * leaves InscricaoEstadual, Regiao, OrigemCadastro, Identidade, CNH and RamoAtividade null. With
 * carregaReadonly it also sets ReadOnly to false on those 22 and adds InscricaoEstadual.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class PermissaoCamposCliente
    {
        /// <summary>
        /// NullValueHandling.Ignore drops this property from the JSON while it is null. Each
        /// property below repeats the same setting, so anything the constructor leaves unassigned
        /// simply does not appear.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis PodeAlterarCliente { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Nome { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis CEP { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis TipoVia { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Endereco { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Complemento { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Bairro { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Cidade { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis UF { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis DDD { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Telefone { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Ramal { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis PaisCelular { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis DDDCelular { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Celular { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis EmailCasa { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis EmailTrabalho { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Tipocli { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Categoria { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Segmento { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis CPFCNPJ { get; set; }
        /// <summary>
        /// InscricaoEstadual is assigned only in the constructor's carregaReadonly branch.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis InscricaoEstadual { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis TipoPessoa { get; set; }
        /// <summary>
        /// The constructor never assigns Regiao, OrigemCadastro, Identidade, CNH or RamoAtividade,
        /// so they stay null and unserialized until a caller sets them.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Regiao { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis OrigemCadastro { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis Identidade { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis CNH { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ComponentesVisiveis RamoAtividade { get; set; }

        /// <summary>
        /// Both flags are optional. new PermissaoCamposCliente() fills the 22 defaults, and new
        /// PermissaoCamposCliente(false) leaves every property null. carregaReadonly only has an
        /// effect when carregaCamposDefault is true.
        /// </summary>
        public PermissaoCamposCliente(bool carregaCamposDefault = true, bool carregaReadonly = false)
        {
            // When this is false nothing is created, and the instance serializes as an empty
            // object. A caller that then reads, say, Nome.ReadOnly without first assigning Nome
            // gets a NullReferenceException.
            if (carregaCamposDefault)
            {
                this.PodeAlterarCliente = new ComponentesVisiveis();
                this.Nome = new ComponentesVisiveis();
                this.CEP = new ComponentesVisiveis();
                this.TipoVia = new ComponentesVisiveis();
                this.Endereco = new ComponentesVisiveis();
                this.Complemento = new ComponentesVisiveis();
                this.Bairro = new ComponentesVisiveis();
                this.Cidade = new ComponentesVisiveis();
                this.UF = new ComponentesVisiveis();
                this.DDD = new ComponentesVisiveis();
                this.Telefone = new ComponentesVisiveis();
                this.Ramal = new ComponentesVisiveis();
                this.PaisCelular = new ComponentesVisiveis();
                this.DDDCelular = new ComponentesVisiveis();
                this.Celular = new ComponentesVisiveis();
                this.EmailCasa = new ComponentesVisiveis();
                this.EmailTrabalho = new ComponentesVisiveis();
                this.Tipocli = new ComponentesVisiveis();
                this.Categoria = new ComponentesVisiveis();
                this.Segmento = new ComponentesVisiveis();
                this.CPFCNPJ = new ComponentesVisiveis();
                this.TipoPessoa = new ComponentesVisiveis();

                // These assignments must come after the creation block above, because they
                // dereference the objects it has just made.
                if (carregaReadonly)
                {
                    this.PodeAlterarCliente.ReadOnly = false;
                    this.Nome.ReadOnly = false;
                    this.CEP.ReadOnly = false;
                    this.TipoVia.ReadOnly = false;
                    this.Endereco.ReadOnly = false;
                    this.Complemento.ReadOnly = false;
                    this.Bairro.ReadOnly = false;
                    this.Cidade.ReadOnly = false;
                    this.UF.ReadOnly = false;
                    this.DDD.ReadOnly = false;
                    this.Telefone.ReadOnly = false;
                    this.Ramal.ReadOnly = false;
                    this.PaisCelular.ReadOnly = false;
                    this.DDDCelular.ReadOnly = false;
                    this.Celular.ReadOnly = false;
                    this.EmailCasa.ReadOnly = false;
                    this.EmailTrabalho.ReadOnly = false;
                    this.Tipocli.ReadOnly = false;
                    this.Categoria.ReadOnly = false;
                    this.Segmento.ReadOnly = false;
                    this.CPFCNPJ.ReadOnly = false;
                    this.TipoPessoa.ReadOnly = false;
                    // InscricaoEstadual is the only property created here rather than above, so it
                    // exists only when both flags are true. For example, (true, false) leaves it
                    // null, and it is then left out of the JSON.
                    this.InscricaoEstadual = new ComponentesVisiveis() { ReadOnly = false };
                }
            }
        }
    }
}
