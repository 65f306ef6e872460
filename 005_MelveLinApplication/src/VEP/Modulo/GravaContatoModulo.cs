/*
 * Records a counter-service contact for a customer in a branch. The constructor only stores the
 * caller's values. GravaContato then checks, through CompartilhadoPecasCRMModulo, whether a new
 * service may be created, and looks up the user's department as a salesperson in FAT_VENDEDOR. It
 * passes everything to CacContatoModulo.NovoContato and returns its long result. Contact type,
 * subtype and traffic origin come from the parameters returned by that check, not from the
 * properties with the same names.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;

namespace MelveLin.Application.VEP.Modulo
{
    public class GravaContatoModulo : BaseModulo
    {

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int Vendedor { get; set; }
        public int? Campanha { get; set; }
        public int Usuario { get; set; }
        public int Departamento { get; set; }
        public char? Origem { get; set; }
        public string DesCampanha { get; set; }
        public DateTime DataInicio { get; set; }
        public string Mensagem { get; set; }
        public string Descricao { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
        public long? TipoContato { get; set; }
        public long? SubTipoContato { get; set; }
        public int AnoAgenda { get; set; }
        public int MesAgenda { get; set; }
        public int FormaContato { get; set; }
        public char AtivoPassivo { get; set; }
        public int? OrigemTrafego { get; set; }
        public int PeriodoRespostaQues { get; set; }
        public string QuestionarioResp { get; set; }
        public DateTime? DataInicialContato { get; set; }
        /// <summary>
        /// Names the database kind behind DbContext: SQLSERVER for SQL Server and ORACLE for
        /// anything else.
        /// </summary>
        public string BancoDeDados
        {
            get
            {
                return DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            }
        }

        /// <summary>
        /// Only empresa, revenda, cliente, usuario, vendedor and formaContato are required.
        /// Defaults such as -1 for contact type and subtype, 0 for the numeric options and 'A' for
        /// AtivoPassivo apply when the caller omits them. DesCampanha, DataInicio and Departamento
        /// are not assigned here.
        /// </summary>
        public GravaContatoModulo(int empresa, int revenda, int cliente, int usuario, int vendedor, int formaContato,
            int? campanha = null, string mensagem = null, string descricao = null, char? origem = null, int tipoRevisaoServico = 0, string chassi = null,
            long tipoContato = -1, long subTipoContato = -1, int anoAgenda = 0, int mesAgenda = 0, char ativoPassivo = 'A',
            int origemTrafego = 0, int periodoRespostaQues = 0, string questionarioResp = null, DateTime? dataInicialContato = null)
        {
            Empresa = empresa;
            Revenda = revenda;
            Cliente = cliente;
            Campanha = campanha;
            Vendedor = vendedor;
            Mensagem = mensagem;
            Descricao = descricao;
            Origem = origem;
            TipoRevisaoServico = tipoRevisaoServico;
            Chassi = chassi;
            TipoContato = tipoContato;
            SubTipoContato = subTipoContato;
            AnoAgenda = anoAgenda;
            MesAgenda = mesAgenda;
            FormaContato = formaContato;
            OrigemTrafego = origemTrafego;
            PeriodoRespostaQues = periodoRespostaQues;
            QuestionarioResp = questionarioResp;
            DataInicialContato = dataInicialContato;
            Usuario = usuario;
            AtivoPassivo = ativoPassivo;
        }

        public long GravaContato()
        {
            // Runs before the department lookup; its result supplies the type, subtype and traffic
            // origin passed to NovoContato below.
            PecParametrosNovoContato parametrosNovoContato = new CompartilhadoPecasCRMModulo().VerificaSePodeCriarAtendimento(Empresa, Revenda, Usuario);

            // The department is found by company, branch and user together, so the user must be
            // registered as a salesperson in this exact branch.
            var departamento = DbContext.ObterScalar<int>(@"SELECT DEPARTAMENTO
                                    FROM FAT_VENDEDOR
                                    WHERE EMPRESA = :Empresa 
                                    AND REVENDA = :Revenda 
                                    AND USUARIO = :Usuario", new { Empresa, Revenda, Usuario });

            // A department of 0 is treated as no salesperson record and aborts with error 2031
            // before any contact is written.
            if (departamento == 0)
            {
                throw new BeltaroException($"[Erro 2031] Usuário [{Usuario}] não está cadastrado como Vendedor na empresa [{Empresa}] e revenda [{Revenda}]. O cadastro deve ser feito em Faturamento > Cadastros > Vendedores > Cadastro Vendedores.");
            }

            // Fixed values mark the record as "A" with the description ATENDIMENTO BALCAO, and the
            // user is passed twice. Origin falls back to 'P' when Origem is null, and a null type,
            // subtype or traffic origin becomes 0.
            return new CacContatoModulo().NovoContato(
                        "A",
                        "ATENDIMENTO BALCAO",
                        AtivoPassivo.ToString(),
                        (Origem ?? 'P').ToString(),
                        departamento,
                        parametrosNovoContato.TipoContato ?? 0,
                        parametrosNovoContato.SubtipoContato ?? 0,
                        Usuario,
                        Usuario,
                        Cliente,
                        FormaContato,
                        parametrosNovoContato.OrigemTrafego ?? 0,
                        Empresa,
                        Revenda,
                        0,
                        "0",
                        "", "",
                        0,
                        0);
        }
    }
}
