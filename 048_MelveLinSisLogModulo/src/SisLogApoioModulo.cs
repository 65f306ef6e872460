/*
 * Supplies the lookup data for a log filter screen: a severity list, enum descriptions,
 * multi-select pickers for companies and resellers, a test message generator and mappings from
 * HTTP status codes to severities. The company picker first reads the user's group through the
 * database context to decide whether to limit the company list. The reseller picker needs a
 * comma-separated list of company codes. Each picker is configured and executed before it is
 * returned. The severity mappings are static and do not touch the database.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Results.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;

namespace MelveLin.SisLog.Modulo
{
    public class SisLogApoioModulo : BaseModulo
    {
        public SisLogApoioModulo() : this(null) { }

        public SisLogApoioModulo(IMelveLinDbContext dbContext) : base(dbContext) {}

        /// <summary>
        /// Monta lista de Severidades para a Filtragem 
        /// </summary>
        internal List<SisLogListaBase> ObterListaSeveridades()
        {
            List<SisLogListaBase> listaResult = new List<SisLogListaBase>();
            // Distinct keeps enum members that share a numeric value from adding repeated entries
            // to the list.
            foreach (EnumListaSeveridades value in Enum.GetValues(typeof(EnumListaSeveridades)).Cast<EnumListaSeveridades>().Distinct()) 
            {
                listaResult.Add(new SisLogListaBase 
                {
                    Valor = (int)value, 
                    Descricao = value.ObterDescricao()
                });
            }
            return listaResult;
        }

        public Dictionary<T, string> NomesDefaultDosEnums<T>() where T: Enum
        {
            Dictionary<T, string> result = new Dictionary<T, string>();
            // T must not have two members with the same value, because Dictionary.Add throws on a
            // repeated key.
            foreach (T codigo in Enum.GetValues(typeof(T))) 
            {
                result.Add(codigo, codigo.ObterDescricao());
            }
            return result;
        }

        public SelRegistro SelRegistroSisLogEmpresa(int usuario)
        {
            string semFiltroPorEmpresa = "";
            // Group 0 sees every company. Any other group, including the -1 that GrupoDoUsuario
            // returns for an unknown user, is limited to companies linked to the user in
            // GER_USUARIO_MENU.
            if (GrupoDoUsuario(usuario) != 0) {
                semFiltroPorEmpresa = $@"WHERE EMPRESA IN(SELECT DISTINCT EMPRESA FROM GER_USUARIO_MENU WHERE USUARIO = {usuario})";
            }

            // The UNION adds a row with key 0 for events not tied to a company, but only when the
            // user exists in GER_USUARIO. ORDER BY puts that row first.
            String commandText = @$"SELECT EMPRESA, CODIGO_CNP FROM GER_EMPRESA {semFiltroPorEmpresa}                            
                    UNION SELECT 0, 'Não depende da Empresa' FROM GER_USUARIO WHERE USUARIO = {usuario}
                    ORDER BY EMPRESA";

            var selRegistros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Empresa",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = commandText,
                fCaption = "Selecione as Empresas de origem dos eventos logados (ou não selecione nenhuma para buscar todas)",
                Colunas = new string[] { "Empresa", "Código CNP" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = ""
            };
            selRegistros.execute();
            return selRegistros;
        }

        public SelRegistro SelRegistroSisLogRevenda(string empresas)
        {
            if (string.IsNullOrEmpty(empresas)) {
                throw new BeltaroParametrosRequestInvalidos("Não é possível filtrar Revendas sem escolher uma lista de Empresas");
            }

            var listaEmpresas = new List<string>();
            // Pieces that are not integers are dropped. For example, "3, x, 7" becomes the list 3
            // and 7, which gives WHERE EMPRESA IN (3, 7).
            foreach (var empresa in empresas.Split(','))
            {
                if (int.TryParse(empresa.Trim(), out int codigoEmpresa)) {
                    listaEmpresas.Add(codigoEmpresa.ToString());
                }
            }
            // This covers input such as "a,b", which is not empty but contains no usable code.
            if (listaEmpresas.Count == 0) {
                throw new BeltaroParametrosRequestInvalidos("Não é possível filtrar Revendas sem escolher uma lista de Empresas");
            }
            
            var porEmpresas = $@"WHERE EMPRESA IN ({string.Join(", ", listaEmpresas)})";
            // NOME_FANTASIA is shown when present, with RAZAO_SOCIAL as the fallback. The extra
            // key-0 row appears once if GER_REVENDA has any rows, because UNION removes
            // duplicates.
            string commandText = @$"SELECT GR.REVENDA, COALESCE(GR.NOME_FANTASIA, GR.RAZAO_SOCIAL) FROM GER_REVENDA GR {porEmpresas}                            
                    UNION SELECT 0, 'Não depende da Revenda' FROM GER_REVENDA 
                    ORDER BY REVENDA";

            var selRegistros = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Revenda",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ", ",
                fCommandText = commandText,
                fCaption = "Selecione as Revendas de origem dos eventos logados (ou não selecione nenhuma para buscar todas)",
                Colunas = new string[] { "Revenda", "Razão Social" },
                fIndice = 0,
                fMultiplaEscolha = true,
                fSelecionados = ""
            };
            selRegistros.execute();
            return selRegistros;
        }
        
        internal int GrupoDoUsuario(int usuario)
        {
            // The query takes a bound parameter, and a missing row or a null group comes back as
            // null.
            var result = DbContext.ObterScalar<int?>("SELECT GRUPO FROM GER_USUARIO WHERE USUARIO = :usuario", new {
                usuario = usuario
            });
            // -1 means no group was found, and callers treat it as different from group 0.
            return result ?? -1;
        }

        public string MontaMensagemTeste(int tamanho)
        {
            string result = "";
            int i = 1;
            // Each line is a nine-digit zero-padded counter plus a newline, 10 characters in all.
            // For example, tamanho 25 produces three lines (30 characters), and tamanho 0 or less
            // returns an empty string.
            while (result.Length < tamanho) 
            {
                result += $"{i++:000000000}\n";
            }
            return result;
        }

        public static Dictionary<int, int> MontaMapeamentoSeveridadeUnica(EnumListaSeveridades severidade) 
        {
            // The result has a single entry under key -1, with the chosen severity as its value.
            return new Dictionary<int, int>
            {
                { -1, (int) severidade }
            };
        }

        /// <summary>
        /// Maps every known HTTP status code to a default severity. For example, 200 maps to
        /// Verbose, 404 to Warning, and 503 to Error. With beltaroException left true, 412 maps to
        /// Verbose instead of Warning.
        /// </summary>
        public static Dictionary<int, int> LogSeveridadeDefault(bool beltaroException = true)
        {
            var mapeamentoRetorno = new Dictionary<int, int>();
            // Enum.GetValues returns every member of HttpStatusCode, and some members share a
            // value.
            foreach (HttpStatusCode statusCode in Enum.GetValues(typeof(HttpStatusCode)))
            {
                var iStatusCode = (int) statusCode;
                // This check skips codes already added, so Add does not throw when two members
                // share a code.
                if (!mapeamentoRetorno.ContainsKey(iStatusCode)) 
                {
                    switch (iStatusCode) 
                    {
                        case >= 100 and < 200: mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Informacao              ); break;
                        case >= 200 and < 300: mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Debug                   ); break;
                        case >= 300 and < 400: mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Informacao              ); break;
                        case >= 400 and < 500:
                            // 412 becomes Debug only while beltaroException is true. Passing false
                            // gives it Aviso, like the other 4xx codes.
                            if (beltaroException && iStatusCode == (int) HttpStatusCode.PreconditionFailed) {
                                mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Debug);
                            } else {
                                mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Aviso);
                            }
                            break;
                        case >= 500 and < 600: mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Erro                   ); break;
                        // Any code outside 100–599 falls back to Informacao.
                        default              : mapeamentoRetorno.Add(iStatusCode, (int) EnumListaSeveridades.Informacao              ); break;
                    }
                }
            }
            return mapeamentoRetorno;
        }

    } // class
}
