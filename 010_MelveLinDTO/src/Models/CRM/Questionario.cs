/*
 * Models a recovery questionnaire. DadosQuestionarioResgate wraps a QuestionarioResgate, which
 * holds general survey data, an interested branch, a not-interested branch and details of another
 * vehicle. Each constructor fills its fields with defaults and creates its child objects, so a
 * freshly built graph has no null nested section and no null text among the fields it sets.
 * DadosClienteEFicha is the exception: it stays null until assigned.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class TemInteresse
    {
        /// <summary>
        /// Starts every flag false and the free-text field empty rather than null, so the object
        /// can be serialized or read without null checks.
        /// </summary>
        public TemInteresse()
        {
            AvaliandoAProposta = false;
            MelhorarAvaliacaoUsado = false;
            MelhorarPrecoNovo = false;
            MelhorarCondPagamento = false;
            DisponibilidadeProduto = false;
            AguardandoLibFinanceira = false;
            AguardandoNovoModelo = false;
            Outros = false;
            OutrosEspecificar = "";
        }
        
        public bool AvaliandoAProposta { get; set; }
        public bool MelhorarAvaliacaoUsado { get; set; }
        public bool MelhorarPrecoNovo { get; set; }
        public bool MelhorarCondPagamento { get; set; }
        public bool DisponibilidadeProduto { get; set; }
        public bool AguardandoLibFinanceira { get; set; }
        public bool AguardandoNovoModelo { get; set; }
        public bool Outros { get; set; }
        public string OutrosEspecificar { get; set; }
    }

    public class InfoOutroVeiculo
    {
        public InfoOutroVeiculo()
        {
            NovoUsado = "";
            Marca = "";
            Veiculo = "";
            Empresa = "";
            // Valor is a double, so this amount is binary floating point, unlike decimal fields
            // such as CdsNegociacoesFaa.Valor.
            Valor = 0.00;
        }

        public string NovoUsado { get; set; }
        public string Marca { get; set; }
        public string Veiculo { get; set; }
        public string Empresa { get; set; }
        public double Valor { get; set; }
    }

    public class SemInteresse
    {
        public SemInteresse()
        {
            // OutroVeiculo starts at -1 instead of the int default 0, so an untouched object
            // differs from one holding 0.
            OutroVeiculo = -1;
            NaoTemInteresse = false;
            Preco = false;
            ExigenciaSinal = false;
            TaxaFinanciamento = false;
            AvaliacaoUsado = false;
            PrazoEntrega = false;
            PosturaConsultor = false;
            MomentoFinanceiro = false;
            PraticaOutros = false;
            PraticaEspecificar = "";
            Design = false;
            Qualidade = false;
            Conforto = false;
            Equipamentos = false;
            EspacoInterno = false;
            Desempenho = false;
            PortaMalas = false;
            Visibilidade = false;
            ProdutoOutros = false;
            ProdutoEspecificar = "";
        }

        public int OutroVeiculo { get; set; }
        public bool NaoTemInteresse { get; set; }

        //Próprio veículo
        public bool Preco { get; set; }
        public bool ExigenciaSinal { get; set; }
        public bool TaxaFinanciamento { get; set; }
        public bool AvaliacaoUsado { get; set; }

        //Prática Comercial
        public bool PrazoEntrega { get; set; }
        public bool PosturaConsultor { get; set; }
        public bool MomentoFinanceiro { get; set; }
        public bool PraticaOutros { get; set; }
        public string PraticaEspecificar { get; set; }

        //Produtos
        public bool Design { get; set; }
        public bool Qualidade { get; set; }
        public bool Conforto { get; set; }
        public bool Equipamentos { get; set; }
        public bool EspacoInterno { get; set; }
        public bool Desempenho { get; set; }
        public bool PortaMalas { get; set; }
        public bool Visibilidade { get; set; }
        public bool ProdutoOutros { get; set; }
        public string ProdutoEspecificar { get; set; }
    }

    public class DadosPesquisaGeral
    {
        public DadosPesquisaGeral()
        {
            // BemAtendido and Interesse start at -1 rather than 0, so an unset answer differs from
            // an answer of 0; the three texts start empty.
            BemAtendido = -1;
            ComentarioAtendido = "";
            Interesse = -1;
            Comentario = "";
            Reagendamento = "";
        }

        public int BemAtendido { get; set; }
        public string ComentarioAtendido { get; set; }
        public int Interesse { get; set; }
        public string Comentario { get; set; }
        public string Reagendamento { get; set; }
    }

    public class QuestionarioResgate
    {
        /// <summary>
        /// Creating every section here lets callers write nested fields directly, such as
        /// InteresseNao.Preco, without first allocating the parent. A deserializer may still
        /// replace a section with null if the payload holds null.
        /// </summary>
        public QuestionarioResgate()
        {
            InteresseSim = new TemInteresse();
            InteresseNao = new SemInteresse();
            Info = new InfoOutroVeiculo();
            DadosPesquisa = new DadosPesquisaGeral();
        }

        public DadosPesquisaGeral DadosPesquisa { get; set; }
        public TemInteresse InteresseSim { get; set; }
        public SemInteresse InteresseNao { get; set; }
        public InfoOutroVeiculo Info { get; set; }
    }

    public class DadosQuestionarioResgate
    {
        /// <summary>
        /// Only Questionario is created here; DadosClienteEFicha and TextoInicial stay null and
        /// QtdContatos stays 0 until set.
        /// </summary>
        public DadosQuestionarioResgate()
        {
            Questionario = new QuestionarioResgate();
        }

        public int QtdContatos { get; set; }
        public string TextoInicial { get; set; }
        public DadosClienteFichaModel DadosClienteEFicha { get; set; }
        public QuestionarioResgate Questionario { get; set; }
    }

    public class EmpresaConcorrente
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
    }
}
