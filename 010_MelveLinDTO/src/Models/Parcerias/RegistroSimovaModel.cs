/*
 * Models for records synced with Simova. Status texts are derived from the JsonIgnore flag
 * INTEGROU_SIMOVA and the remote Id, so only the derived texts reach the JSON. Service and group
 * models inherit these statuses. A group nests its own services in Item, and the Cds and filter
 * classes wrap lists or query fields.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class RegistroSimovaModel
    {
        public string Id { get; set; }
        public bool HabilitaBotaoSincronizar { get; set; }
        public bool HabilitaBotaoIntegrar { get; set; }
        [JsonIgnore]
        public string INTEGROU_SIMOVA { get; set; }

        /// <summary>
        /// Flag "S" or "I" gives "Sincronizado" regardless of Id. Otherwise a null Id gives "Não
        /// sincronizado" and a present Id gives "Desatualizado". For example, flag "N" with Id "12"
        /// yields "Desatualizado". Comparisons are case-sensitive.
        /// </summary>
        public string StatusSincronizacao {
            get
            {
                if (this.INTEGROU_SIMOVA == "S" || this.INTEGROU_SIMOVA == "I")
                {
                    return "Sincronizado";
                }
                if(this.Id == null)
                {
                    return "Não sincronizado";
                }
                return "Desatualizado";
            }
        }
        /// <summary>
        /// Needs both flag "I" and a non-null Id. Flag "I" with a null Id therefore reads
        /// "Sincronizado" above but "Não integrado" here.
        /// </summary>
        public string StatusIntegracao {
            get
            {
                if (this.INTEGROU_SIMOVA == "I" && this.Id != null)
                {
                    return "Integrado";
                }
                return "Não integrado";
            }
        }
    }

    public class RetornoRegistroSimovaBeltaroModel : RegistroSimovaModel
    {
        /// <summary>
        /// Leaves Id and the flag null, so the statuses read "Não sincronizado" and "Não
        /// integrado".
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel(bool sucesso, string mensagem)
        {
            this.Sucesso = sucesso;
            this.Mensagem = mensagem;
        }
        public RetornoRegistroSimovaBeltaroModel(bool sucesso) : this(sucesso, null) { }
        /// <summary>
        /// Fills Id and the flag so the inherited status texts reflect the record's state in the
        /// same response.
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel(bool sucesso, string mensagem, string id, string integrou)
        {
            this.Sucesso = sucesso;
            this.Mensagem = mensagem;
            this.Id = id;
            this.INTEGROU_SIMOVA = integrou;
        }
        public bool Sucesso { get; set; }
        public string Mensagem { get; set; }
    }

    public class ChaveSimovaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Typed as object, so the key parts can hold whatever value the caller supplies; Chave1
        /// and Chave2 may stay null.
        /// </summary>
        public object Chave { get; set; }
        public object Chave1 { get; set; }
        public object Chave2 { get; set; }
        public string Id { get; set; }
        public int? Ativo { get; set; }
    }

    public class ServicoSimovaModel : RegistroSimovaModel
    {
        public int Empresa { get; set; }
        public int Servico { get; set; }
        public int GrupoServico { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public string DescricaoCategoriaServico { get; set; }
        public double Porcentagem { get; set; }
        public double Tempo { get; set; }
    }

    /// <summary>
    /// Reuses every service field for the group itself and lists its member services in Item.
    /// </summary>
    public class GrupoServicoSimovaModel : ServicoSimovaModel
    {
        public ServicoSimovaModel[] Item { get; set; }
    }

    public class ServicosDisponiveisSimovaModel
    {
        public ServicoSimovaModel[] Servicos { get; set; }
    }

    public class GrupoServicoCdsSimovaModel
    {
        public GrupoServicoSimovaModel[] GrupoServico { get; set; }
        public ServicoSimovaModel[] ServicoItem { get; set; }
    }

    public class FiltroServicoDisponivelSimovaModel
    {
        public int Empresa { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public string DescricaoCategoriaServico { get; set; }
    }
}
