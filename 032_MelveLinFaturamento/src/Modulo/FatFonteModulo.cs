/*
 * Reads and writes source records in FAT_FONTE and works out the invoice address of a client.
 * Every FAT_FONTE read is built on GetSelectString, whose column aliases map each row onto
 * FatFontesFornecedorasModel. The selection-screen builders set up a SelRegistro, run execute, and
 * return it. Insert, update and delete each run their SQL first and only then pass the before and
 * after records to the shared FuncoesGerais instance with an operation code, so an exception from
 * the write skips that call. The address methods first look up an address number stored for the
 * empresa, revenda and contato in GER_ENDERECO_EMISSAO_NF, and fall back to the client's own
 * addresses when none is set.
 */
using MelveLin.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Infra.Modulos;
using System;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Utils.Model;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using Newtonsoft.Json.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public class FatFonteModulo : BaseModulo
    {
        /// <summary>
        /// Created once per module instance and shared by the three write methods, which call
        /// GravaLogAlteracao on it after their SQL has run.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns every FAT_FONTE row ordered by FONTE, going through Conexao.GetInstance() rather
        /// than the DbContext used by most other methods here.
        /// </summary>
        public List<FatFontesFornecedorasModel> GetFatFontesFornecedoras()
        {
            var selectString = GetSelectString();
            string cpString = selectString + " order by FONTE";
            return Conexao.GetInstance().ObterLista<FatFontesFornecedorasModel>(cpString);
        }

        /// <summary>
        /// Fetches a single source by client code, binding cliente to the :cliente placeholder; the
        /// row mapping relies on the aliases in GetSelectString.
        /// </summary>
        public FatFontesFornecedorasModel GetFatFonteFornecedoraCliente(int cliente)
        {
            var selectString = GetSelectString();
            string cpString = selectString + " WHERE CLIENTE = :cliente ";
            return DbContext.Obter<FatFontesFornecedorasModel>(cpString, new { cliente = cliente });
        }

        /// <summary>
        /// Static, so it can be built without a module instance; it reuses GetSelectString and
        /// sorts by FONTE. All properties are set before execute runs, the caller receives the
        /// executed SelRegistro, and Selecionados is passed through unchanged.
        /// </summary>
        public static SelRegistro SelRegistroFontesFornecedoras(bool MultiplaEscolha = false, string Selecionados = "")
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fMultiplaEscolha = MultiplaEscolha;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new string[] { "Cód.", "Descrição" };
            selRegistro.fCommandText = " " + GetSelectString() + " ORDER BY FONTE";
            selRegistro.fIndice = 0;
            selRegistro.fSelecionados = Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// The aliases fonte, cliente, desFonte and tipoFonte must keep matching the
        /// FatFontesFornecedorasModel property names, since every FAT_FONTE read here maps rows
        /// through them; callers append WHERE or ORDER BY text directly after it, so the string
        /// must end at the table name.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        FONTE as fonte,
                        CLIENTE as cliente,
                        DES_FONTE as desFonte,
                        TIPO_FONTE as tipoFonte
                      from FAT_FONTE";
        }

        /// <summary>
        /// Builds the drop-down list whose label joins code and description, e.g. FONTE 5 with
        /// DES_FONTE ABC gives desFonte "5 - ABC". The concatenation syntax differs by engine, so
        /// IsSqlServer picks CONCAT or the || operator.
        /// </summary>
        public List<FatFontesFornecedorasModel> ListarFontesFornecedoraDropDown(bool adicionarTodos)
        {
            string cpString = "SELECT FONTE AS fonte, TIPO_FONTE AS tipoFonte, ";
            if (DbContext.IsSqlServer())
            {
                cpString += " CONCAT(FONTE, ' - ', DES_FONTE) AS desFonte";
            }
            else
            {
                cpString += " FONTE || ' - ' || DES_FONTE AS desFonte";
            }

            cpString += " FROM FAT_FONTE";

            // No ORDER BY is applied, so the fetched sources come in whatever order the database
            // returns.
            var listaFontes = DbContext.ObterLista<FatFontesFornecedorasModel>(cpString);
            var ListaRetornar = new List<FatFontesFornecedorasModel>();

            #region Adiciona a opção TODOS caso seja 'true'
            // When requested, a synthetic entry with fonte 0, label "0 - TODAS" and tipoFonte 3 is
            // added before the fetched rows are appended, so it stays at the top.
            if (adicionarTodos)
            {
                ListaRetornar.Add(new FatFontesFornecedorasModel
                {
                    fonte = 0,
                    desFonte = "0 - TODAS",
                    tipoFonte = 3
                });
            }
            #endregion

            ListaRetornar.AddRange(listaFontes);

            return ListaRetornar;
        }

        /// <summary>
        /// Looks up the code and name in FAT_CLIENTE for one client code and returns the matches as
        /// a list.
        /// </summary>
        public List<FatCliente> GetBuscaFornecedorCodigo(int cliente)
        {
            string cmd = $@"select 
                                    CLIENTE as cliente,
                                    NOME as nome
                                from FAT_CLIENTE
                                              where  cliente = {cliente}";


            return DbContext.ObterLista<FatCliente>(cmd);
        }
        /// <summary>
        /// The model's properties are bound by name to the :fonte, :cliente, :desFonte and
        /// :tipoFonte placeholders; then operation code "I", the table name and the new FONTE as
        /// key are passed on, with the model as both before and after state.
        /// </summary>
        public void PostFatFontesFornecedoras(FatFontesFornecedorasModel model)
        {
            string cmd = @"insert into FAT_FONTE 
                                    ( FONTE , CLIENTE, DES_FONTE , TIPO_FONTE )
                                values
                                     (:fonte, :cliente, :desFonte, :tipoFonte)";

            DbContext.Execute(cmd, model);
            _funcoesGerais.GravaLogAlteracao(1, 1, "I", "FAT_FONTE", model.fonte.ToString(), model, model);
        }

        public void PutFatFontesFornecedoras(FatFontesFornecedorasModel model, int fonte)
        {
            // The current row is read before the update so it can be passed as the before state;
            // it is selected by the fonte argument, not by model.fonte.
            var registroAnterior = DbContext.Obter<FatFontesFornecedorasModel>(GetSelectString() + $" where FONTE = {fonte}");

            // FONTE itself is set from model.fonte while the row is matched on the fonte argument,
            // so an update can renumber a source: with fonte 4 and model.fonte 7, row 4 becomes
            // row 7 and the logged key is 7.
            string cmd = $@"update FAT_FONTE set
                                  FONTE = :fonte,
                                  CLIENTE = :cliente,
                                  DES_FONTE = :desFonte,
                                  TIPO_FONTE = :tipoFonte
                              where
                                FONTE = {fonte}";

            DbContext.Execute(cmd, model);
            // Operation code "A", with the row read earlier as before state and the model as after
            // state.
            _funcoesGerais.GravaLogAlteracao(1, 1, "A", "FAT_FONTE", model.fonte.ToString(), registroAnterior, model);
        }

        public void DeleteFatFontesFornecedoras(int fonte)
        {
            // The row is read before it is deleted because afterwards nothing would be left to
            // pass as the before state.
            var registroAnterior = DbContext.Obter<FatFontesFornecedorasModel>(GetSelectString() + $" where FONTE = {fonte}");

            string cmd2 = $@"delete from FAT_FONTE 
                                where
                                 FONTE = {fonte}";

            DbContext.Execute(cmd2);
            // Operation code "E"; the deleted row is passed as both before and after state, and
            // the key comes from the fonte argument.
            _funcoesGerais.GravaLogAlteracao(1, 1, "E", "FAT_FONTE", fonte.ToString(), registroAnterior, registroAnterior);
        }
        /// <summary>
        /// Reports whether a FAT_FONTE row with this code exists, treating a null result from Obter
        /// as absence.
        /// </summary>
        public bool VerificaBanco(int fonte)
        {
            string cmd = $"{GetSelectString()} WHERE FONTE = {fonte}";
            return (Conexao.GetInstance().Obter<FatFontesFornecedorasModel>(cmd) != null);
        }

        /// <summary>
        /// Unlike the other selection builders, its query leaves out rows with FONTE 0 or below,
        /// the same 0 that ListarFontesFornecedoraDropDown uses for its TODAS entry. Multiple
        /// choice defaults to true, and the preselection comes from pFiltro.Selecionados.
        /// </summary>
        public SelRegistro SelRegistroFonteFornecedoraItens(BuscaSelRegistro pFiltro, bool multiplaEscolha = true)
        {
            string cmd = $@"select FONTE,DES_FONTE 
                                from FAT_FONTE where FONTE > 0 ";

            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = cmd;
            selRegistro.Colunas = new string[] { "Código", "Descrição" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Builds a fixed-list selection over the addresses that GetBuscaEnderecoNF returns for the
        /// filter's empresa, revenda, cliente and contato; it allows a single choice only, is keyed
        /// on the Nro column, and uses ';' between fields.
        /// </summary>
        public SelRegistroListaFixa<RetornoEndereco> SelRegistroBuscaEnderecoNF(SelRegistroBuscaEnderecoRequest pFiltro)
        {
            var Resultado = GetBuscaEnderecoNF(pFiltro.Empresa, pFiltro.Revenda, pFiltro.Cliente, pFiltro.Contato);

            SelRegistroListaFixa<RetornoEndereco> selRegistro = new SelRegistroListaFixa<RetornoEndereco>
            {
                fMultiplaEscolha = false,
                fCampoChave = "Nro",
                Colunas = new[] { "Cliente", "Nro", "Tipo Via", "Logradouro", "Bairro", "Cidade", "Inscrição Estadual" },
                fSeparadorCampo = ";"
            };

            selRegistro.fSelecionados = pFiltro.Selecionados;

            // Property names of RetornoEndereco read for each row, in the same order as the seven
            // Colunas headers, so NroEndereco feeds Nro and Municipio feeds Cidade; adding a
            // column means adding its property at the same position.
            List<string> Campos = new List<string>
            {
                "Cliente",
                "NroEndereco",
                "TipoVia",
                "Logradouro",
                "Bairro",
                "Municipio",
                "InscricaoEstadual"
            };

            return selRegistro.SelRegistroDadosMocados(Resultado, Campos, selRegistro);
        }
        /// <summary>
        /// Produces the candidate invoice addresses for a client. When GER_ENDERECO_EMISSAO_NF
        /// holds a non-empty END_NF_PECA for the empresa, revenda and contato, only that address
        /// number of the client is returned; otherwise the client's active addresses are loaded in
        /// full. Each result also gets a municipality code looked up by name and state, left null
        /// when none is found.
        /// </summary>
        public List<RetornoEndereco> GetBuscaEnderecoNF(int empresa, int revenda, int cliente, int contato)
        {
            List<RetornoEndereco> listaRetorno = new List<RetornoEndereco>();
            RetornoEndereco retorno = new RetornoEndereco();
            var cmd = @"SELECT END_NF_PECA FROM GER_ENDERECO_EMISSAO_NF where EMPRESA = :Empresa
                                                                                                   and REVENDA = :Revenda
                                                                                                   and CONTATO = :Contato";
            var enderecoContato = DbContext.Obter<string>(cmd, new { Empresa = empresa, Revenda = revenda, Contato = contato });

            // A null or empty stored address number sends control to the fallback branch below.
            if (!string.IsNullOrEmpty(enderecoContato))
            {
                string cpString = @$"SELECT CLIENTE as Cliente,
                                          NRO_ENDERECO as NroEndereco,
                                          FT.TIPOVIA as TipoVia,
                                          DES_TIPOVIA as DesTipoVia,
                                          LOGRADOURO as Logradouro,
                                          COMPLEMENTO as Complemento,
                                          BAIRRO as Bairro,
                                          CEP as Cep,
                                          MUNICIPIO as Municipio,
                                          UF as Uf,
                                          INSCRICAO_ESTADUAL as InscricaoEstadual
                                    from FAT_CLIENTE_ENDERECO ft join GER_TIPOVIA on (FT.TIPOVIA = GER_TIPOVIA.TIPOVIA)
                                   where CLIENTE = {cliente}
                                     and NRO_ENDERECO = :NroEndereco";
                // The stored address number is bound as :NroEndereco while the client code is
                // placed in the text; a single EnderecoTipoVia row is expected.
                var enderecos = DbContext.Obter<EnderecoTipoVia>(cpString, new { NroEndereco = enderecoContato });

                // The municipality name and state are uppercased and trimmed before matching; no
                // wildcards are added, so LIKE matches the name as given unless it contains
                // pattern characters.
                string sql = @"SELECT COD_MUNICIPIO as CodMunicipio
                                                from FAT_COD_MUNICIPIO
                                              where MUNICIPIO like :Municipio
                                                and UF = :Uf";
                var municipio = DbContext.Obter<Municipio>(sql, new { Municipio = enderecos.Municipio.ToUpper().Trim(), Uf = enderecos.Uf.Trim().ToUpper() });
                if (municipio != null)
                {
                    retorno.CodMunicipio = municipio.CodMunicipio;
                }
                else
                {
                    retorno.CodMunicipio = null;
                }

                retorno.Cliente = enderecos.Cliente;
                retorno.NroEndereco = enderecos.NroEndereco;
                retorno.TipoVia = enderecos.TipoVia;
                retorno.DesTipoVia = enderecos.DesTipoVia;
                retorno.Logradouro = enderecos.Logradouro;
                retorno.Complemento = enderecos.Complemento;
                retorno.Bairro = enderecos.Bairro;
                retorno.Cep = enderecos.Cep;
                retorno.Municipio = enderecos.Municipio;
                retorno.Uf = enderecos.Uf;
                retorno.InscricaoEstadual = enderecos.InscricaoEstadual;

                listaRetorno.Add(retorno);
            }
            else
            {
                // Fallback: first lists the active addresses (ATIVO = 'S') by client and number
                // only, then reloads each one with the GER_TIPOVIA join to get the street-type
                // description, complement, CEP, state and state registration.
                var sql = $@"SELECT CLIENTE as Cliente,
                                NRO_ENDERECO as NroEndereco,
                                TIPOVIA as TipoVia,
                                LOGRADOURO as Logradouro,
                                BAIRRO as Bairro,
                                MUNICIPIO as Municipio
                        from FAT_CLIENTE_ENDERECO
                        where ATIVO = 'S'
                          and CLIENTE = {cliente}";
                var enderecos = DbContext.ObterLista<EnderecoNF>(sql);
                if (enderecos.Count > 0)
                {
                    foreach (var endereco1 in enderecos)
                    {
                        // A fresh RetornoEndereco is created for each active address found by the
                        // first query.
                        retorno = new RetornoEndereco();
                        string cpString = @$"SELECT CLIENTE as Cliente,
                                          NRO_ENDERECO as NroEndereco,
                                          FT.TIPOVIA as TipoVia,
                                          DES_TIPOVIA as DesTipoVia,
                                          LOGRADOURO as Logradouro,
                                          COMPLEMENTO as Complemento,
                                          BAIRRO as Bairro,
                                          CEP as Cep,
                                          MUNICIPIO as Municipio,
                                          UF as Uf,
                                          INSCRICAO_ESTADUAL as InscricaoEstadual
                                    from FAT_CLIENTE_ENDERECO ft join GER_TIPOVIA on (FT.TIPOVIA = GER_TIPOVIA.TIPOVIA)
                                   where CLIENTE = {endereco1.Cliente}
                                     and NRO_ENDERECO = {endereco1.NroEndereco}";
                        // An address whose TIPOVIA has no match in GER_TIPOVIA drops out of this
                        // inner join and adds nothing to the result.
                        var enderecos2 = DbContext.ObterLista<EnderecoTipoVia>(cpString);

                        if (enderecos2.Count > 0)
                        {
                            foreach (var endereco in enderecos2)
                            {
                                string sql1 = @"SELECT COD_MUNICIPIO as CodMunicipio
                                                from FAT_COD_MUNICIPIO
                                              where MUNICIPIO like :Municipio
                                                and UF = :Uf";
                                // Same name and state normalisation as in the stored-address
                                // branch, repeated for each reloaded address.
                                var municipio = DbContext.Obter<Municipio>(sql1, new { Municipio = endereco.Municipio.ToUpper().Trim(), Uf = endereco.Uf.Trim().ToUpper() });
                                if (municipio != null)
                                {
                                    retorno.CodMunicipio = municipio.CodMunicipio;
                                }
                                else
                                {
                                    retorno.CodMunicipio = null;
                                }

                                retorno.Cliente = endereco.Cliente;
                                retorno.NroEndereco = endereco.NroEndereco;
                                retorno.TipoVia = endereco.TipoVia;
                                retorno.DesTipoVia = endereco.DesTipoVia;
                                retorno.Logradouro = endereco.Logradouro;
                                retorno.Complemento = endereco.Complemento;
                                retorno.Bairro = endereco.Bairro;
                                retorno.Cep = endereco.Cep;
                                retorno.Municipio = endereco.Municipio;
                                retorno.Uf = endereco.Uf;
                                retorno.InscricaoEstadual = endereco.InscricaoEstadual;

                                listaRetorno.Add(retorno);
                            }
                        }
                    }
                }
            }

            return listaRetorno;
        }

        /// <summary>
        /// Returns one invoice address in this order of precedence: the address number stored for
        /// empresa, revenda and contato; otherwise the given nroEndereco; otherwise the delivery
        /// address kept on the FAT_CLIENTE row itself. The first two paths return only active
        /// addresses (ATIVO = 'S').
        /// </summary>
        public EnderecoTipoVia EnderecoNFAlternativo(int empresa, int revenda, int cliente, int? nroEndereco, int contato)
        {
            var cmd = @"SELECT END_NF_PECA FROM GER_ENDERECO_EMISSAO_NF where EMPRESA = :Empresa
                                                                                                   and REVENDA = :Revenda
                                                                                                   and CONTATO = :Contato";
            var endereco = DbContext.Obter<string>(cmd, new { Empresa = empresa, Revenda = revenda, Contato = contato });
            if (string.IsNullOrEmpty(endereco))
            {
                if (nroEndereco != null)
                {
                    string sqlstring =
                        @"SELECT CLIENTE as Cliente,
                                          NRO_ENDERECO as NroEndereco,
                                          FT.TIPOVIA as TipoVia,
                                          DES_TIPOVIA as DesTipoVia,
                                          LOGRADOURO as Logradouro,
                                          COMPLEMENTO as Complemento,
                                          BAIRRO as Bairro,
                                          CEP as Cep,
                                          MUNICIPIO as Municipio,
                                          UF as Uf,
                                          INSCRICAO_ESTADUAL as InscricaoEstadual
                                    from FAT_CLIENTE_ENDERECO ft join GER_TIPOVIA on (FT.TIPOVIA = GER_TIPOVIA.TIPOVIA)
                                   where CLIENTE = :Cliente
                             and NRO_ENDERECO = :NroEndereco
                             and ATIVO = 'S' ";
                    return DbContext.Obter<EnderecoTipoVia>(sqlstring, new { Cliente = cliente, NroEndereco = nroEndereco });
                }

                // Last resort: the delivery columns of FAT_CLIENTE are aliased to the same
                // property names, but no NroEndereco or InscricaoEstadual is selected, so those
                // properties keep their defaults.
                string sqlstring2 = @" SELECT CLIENTE as Cliente,
										 TIPOVIA_ENTREGA as TipoVia,
                                         GT.DES_TIPOVIA as DesTipoVia,
										 LOGRADOURO_ENTREGA as Logradouro,
										 COMPLEMENTO_ENTREGA as Complemento,
										 BAIRRO_ENTREGA as Bairro,
										 MUNICIPIO_ENTREGA as Municipio,
										 UF_ENTREGA as Uf,
										 CEP_ENTREGA as Cep
										 FROM FAT_CLIENTE ft join GER_TIPOVIA GT on (FT.TIPOVIA_ENTREGA = GT.TIPOVIA) WHERE CLIENTE = :Cliente";
                return DbContext.Obter<EnderecoTipoVia>(sqlstring2, new { Cliente = cliente });
            }
            // A stored address number takes precedence over any nroEndereco argument passed by the
            // caller.
            var sqlstring1 =
                        @"SELECT CLIENTE as Cliente,
                                          NRO_ENDERECO as NroEndereco,
                                          FT.TIPOVIA as TipoVia,
                                          DES_TIPOVIA as DesTipoVia,
                                          LOGRADOURO as Logradouro,
                                          COMPLEMENTO as Complemento,
                                          BAIRRO as Bairro,
                                          CEP as Cep,
                                          MUNICIPIO as Municipio,
                                          UF as Uf,
                                          INSCRICAO_ESTADUAL as InscricaoEstadual
                                    from FAT_CLIENTE_ENDERECO ft join GER_TIPOVIA on (FT.TIPOVIA = GER_TIPOVIA.TIPOVIA)
                                   where CLIENTE = :Cliente
                             and NRO_ENDERECO = :NroEndereco
                             and ATIVO = 'S' ";
            return DbContext.Obter<EnderecoTipoVia>(sqlstring1, new { Cliente = cliente, NroEndereco = endereco });
        }
        /// <summary>
        /// Returns the raw PERMITE_ALTERAR_ENDERECO_NF value for the given empresa and revenda; the
        /// caller decides how to interpret it.
        /// </summary>
        public string ValidaEndereco(int empresa, int revenda)
        {
            string cmd = @" SELECT PERMITE_ALTERAR_ENDERECO_NF FROM GER_REVENDA where EMPRESA = :empresa and REVENDA = :revenda";
            return DbContext.Obter<string>(cmd, new { empresa = empresa, revenda = revenda });
        }

        /// <summary>
        /// Like SelRegistroFontesFornecedoras but without aliases or ordering, with Código as the
        /// first column header and the preselection taken from pFiltro.Selecionados.
        /// </summary>
        public static SelRegistro SelRegistroFonte(GerDepartamentoModuloSelRegistro pFiltro, int indiceCase = 0, bool multiplaEscolha = false)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fMultiplaEscolha = multiplaEscolha;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "Descrição";
            selRegistro.Colunas = new string[] { "Código", "Descrição" };
            selRegistro.fCommandText = "select FONTE, DES_FONTE from FAT_FONTE";
            selRegistro.fIndice = 0;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }
        /// <summary>
        /// Returns TIPO_FONTE for a source code as a nullable scalar; a null fonte is bound as it
        /// is.
        /// </summary>
        public int? RetornaTipoFonte(int? fonte)
        {
            var cmd = "SELECT TIPO_FONTE FROM FAT_FONTE WHERE FONTE = :fonte ";
            return DbContext.ObterScalar<int?>(cmd, new { fonte = fonte });
        }
        public int? GetCodigoClienteDaFonte(int fonteFornecedor)
        {
            string cmd = $@"select 
                                    CLIENTE as cliente
                                from FAT_FONTE
                                              where  FONTE = :fonteFornecedor";
            // The anonymous object's member name fonteFornecedor must match the :fonteFornecedor
            // placeholder for the binding to work.
            var cliFont = DbContext.ObterScalar<int?>(cmd, new { fonteFornecedor });
            return cliFont;
        }
    }
}
