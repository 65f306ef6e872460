/*
 * Reads vehicle data for a company. Most methods build SQL text with colon-prefixed bind
 * parameters and pass it to DbContext, which maps the rows to DTOs or to a single scalar. The
 * methods share no state besides DbContext. Some accept an optional transaction and pass it
 * through; the others run without one. Two methods can filter by a company/revenda list: when
 * EmpresaRevenda is set, a helper appends the filter clause and returns the parameter object to
 * bind. The static SelRegistroVeiculoQuestionario runs no query; it only fills a selection
 * descriptor.
 */
using System.Dynamic;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Enums;

namespace MelveLin.Veiculo.Modulo
{
    public partial class VeiVeiculoModulo : BaseModulo, IVeiVeiculoModulo
    {
        /// <summary>
        /// Returns the detail view of one vehicle, with year, package, edition, doors, colour,
        /// plate and model description. The optional transaction lets a caller read inside its own
        /// unit of work.
        /// </summary>
        public DadosVeiculoModel ObterDadosVeiculo(int Empresa, string Veiculo, IDbTransaction transaction = null)
        {
            // All three joins are inner joins, so a vehicle produces no row unless it has a
            // follow-up sheet with the same chassis, a model row and a colour row for the same
            // company. Year, plate and doors come from the follow-up sheet, not from VEI_VEICULO.
            var sql = $@"select VEI.VEICULO veiculo,
                                   VEI.NOVO_USADO novoUsado,
                                   OFS.ANO_FABRICACAO anoFabricacao,
                                   OFS.ANO_MODELO anoModelo,                                   
                                   OFS.PACOTE pacote, 
                                   OFS.EDICAO edicao, 
                                   OFS.PORTAS portas, 
                                   VC.DES_COR desCor, 
                                   OFS.PLACA placa,
                                   VEI.MODELO modelo,
                                   VM.DES_MODELO desModelo
                              from VEI_VEICULO VEI
                        inner join OFI_FICHA_SEGUIMENTO OFS on (VEI.CHASSI = OFS.CHASSI)
                        inner join VEI_MODELO VM ON (VM.EMPRESA = VEI.EMPRESA AND VM.MODELO = VEI.MODELO)
                        inner join VEI_COR VC on (VC.EMPRESA = VEI.EMPRESA
                                              and VC.COR = VEI.COR)";
            // The integer company is written into the text, while the vehicle code is bound as
            // :Veiculo from the anonymous object in the next call.
            sql += $@"
                             where VEI.EMPRESA = {Empresa}
                               and VEI.VEICULO = :Veiculo";
            return DbContext.Obter<DadosVeiculoModel>(sql, new { Veiculo = Veiculo }, transaction);
        }

        /// <summary>
        /// Builds the descriptor for picking one of a client's vehicles. The defaults give a
        /// non-string key, four key names separated by semicolons and index 2.
        /// </summary>
        public static SelRegistro SelRegistroVeiculoQuestionario(VeiVeiculoSelRegistro pFiltro, bool multiplaEscolha = false, string campoChave = "Veículo;DataVenda;Modelo;Descrição", int indice = 2)
        {
            SelRegistro vRetorno = new();
            // The key is not treated as a string.
            vRetorno.fChaveTipoString = false;
            // The default campoChave names four fields in the same order as the four selected
            // columns and the four Colunas captions, so a caller that overrides it should keep the
            // same count and order.
            vRetorno.fCampoChave = campoChave;
            // Returns only vehicles the client currently owns (PROPRIETARIO_ATUAL = 'S') in the
            // given company. Cliente and Empresa are written directly into the text, so the filter
            // is fixed when the descriptor is built.
            vRetorno.fCommandText = $@" Select VVE.VEICULO, VVE.DTA_VENDA, VVE.MODELO, VMO.DES_MODELO 
                                           from  VEI_VEICULO VVE, OFI_FICHA_PROPRIETARIO OFP, VEI_MODELO VMO 
                                           where OFP.CLIENTE = {pFiltro.Cliente} and OFP.PROPRIETARIO_ATUAL = 'S' 
                                           and VVE.EMPRESA = {pFiltro.Empresa} and VVE.CHASSI = OFP.CHASSI 
                                           and VMO.EMPRESA = VVE.EMPRESA and VMO.MODELO = VVE.MODELO ";

            vRetorno.Colunas = new string[] { "Veículo", "Data Venda", "Modelo", "Descrição" };
            vRetorno.fIndice = indice;
            vRetorno.fMultiplaEscolha = multiplaEscolha;
            // Passes the caller's existing selection through unchanged.
            vRetorno.fSelecionados = pFiltro.Selecionados;
            return vRetorno;
        }

        /// <summary>
        /// Lists the vehicles tied to a client, with the latest invoice value, new/used flag and
        /// seller name for each row.
        /// </summary>
        public List<ReturnMostraVeiculos> MostraVeiculos(RequestMostraVeiculos model, bool mostra = true)
        {
            // The permission check for function 162 runs before anything else, even when mostra is
            // false. A user without it gets a BeltaroException with code 412.
            bool permissao = new FuncoesGerais().PermissaoFuncao(model.Usuario, 162);
            if (!permissao)
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", "162"), null, 412);
            }

            // Turns the request's properties into an expando so that :Cliente, :Empresa and
            // :Revenda can be bound by name.
            ExpandoObject command = Utils.CNPComponentes.CNPUtils.GetExpandibleObject(model);
            string sql;
            // When mostra is false no query runs, and the method returns an empty list after the
            // permission check.
            if (mostra)
            {

                // Each correlated subquery follows FP.CHASSI and FP.CLIENTE through the movement,
                // invoice header and invoice vehicle tables. MAX reduces several matching invoices
                // to one value. For example, if two invoices total 50000 and 52000, VlrNotaFiscal
                // is 52000. The seller subquery uses coalesce, so when no seller name is found it
                // falls back to FP.VENDEDOR.
                sql = $@"Select FS.EMPRESA as Empresa, 
                                   FS.REVENDA as Revenda, 
                                   FS.MODELO as Modelo, 
                                   FS.DTA_VENDA as DtaVenda, 
                                   FS.CHASSI as Chassi, 
                                   FS.PLACA as Placa, 
                                   FS.COD_FROTA as CodFrota, 
                                   FS.ANO_MODELO as AnoModelo, 
                                   FS.ANO_FABRICACAO as AnoFabricacao,   
                                   FS.LISTA_NEGRA as ListaNegra, 
                                   MO.DES_MODELO as DesModelo, 
                                   FA.MARCA as Marca, 
                                   FP.PROPRIETARIO_ATUAL as ProprietarioAtual,  

                                      (Select MAX(MC.TOT_MERCADORIA)                                   
                                      from OFI_FICHA_MOVIMENTO FM, 
                                      FAT_MOVIMENTO_CAPA MC, 
                                      FAT_MOVIMENTO_VEICULO MV  
                                      where FM.CHASSI = FP.CHASSI    
                                      and MC.EMPRESA = FM.EMPRESA and MC.REVENDA = FM.REVENDA   
                                      and MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL  
                                      and MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL 
                                     and MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO  
                                      and MC.CONTADOR = FM.CONTADOR      
                                      and MC.CLIENTE = FP.CLIENTE        
                                      and MV.EMPRESA = MC.EMPRESA         
                                      and MV.REVENDA = MC.REVENDA          
                                      and MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL 
                                      and MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL 
                                      and MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO   
                                      and MV.CONTADOR = MC.CONTADOR) VlrNotaFiscal,   

                                      (Select MAX(VE.NOVO_USADO)              
                                       from OFI_FICHA_MOVIMENTO FM, FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_VEICULO MV, VEI_VEICULO VE   
                                       where FM.CHASSI = FP.CHASSI     
                                       and MC.EMPRESA = FM.EMPRESA    
                                       and MC.REVENDA = FM.REVENDA   
                                       and MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL  
                                       and MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL 
                                       and MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO    
                                       and MC.CONTADOR = FM.CONTADOR 
                                       and MC.CLIENTE = FP.CLIENTE   
                                       and MV.EMPRESA = MC.EMPRESA   
                                       and MV.REVENDA = MC.REVENDA    
                                       and MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL    
                                       and MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL   
                                        and MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO  
                                       and MV.CONTADOR = MC.CONTADOR    
                                       and VE.EMPRESA = MV.EMPRESA and VE.VEICULO = MV.VEICULO) NovoUsado, 



                                       coalesce((Select max(VN.NOME) from OFI_FICHA_MOVIMENTO FM, FAT_MOVIMENTO_CAPA MC, FAT_MOVIMENTO_VEICULO MV,    
                                       VEI_VEICULO VE, FAT_VENDEDOR VN  
                                        where FM.CHASSI = FP.CHASSI 
                                        and MC.EMPRESA = FM.EMPRESA   
                                        and MC.REVENDA = FM.REVENDA   
                                        and MC.NUMERO_NOTA_FISCAL = FM.NUMERO_NOTA_FISCAL   
                                        and MC.SERIE_NOTA_FISCAL = FM.SERIE_NOTA_FISCAL 
                                        and MC.TIPO_TRANSACAO = FM.TIPO_TRANSACAO      
                                        and MC.CONTADOR = FM.CONTADOR   
                                        and MC.CLIENTE = FP.CLIENTE   
                                        and MV.EMPRESA = MC.EMPRESA   
                                        and MV.REVENDA = MC.REVENDA     
                                        and MV.NUMERO_NOTA_FISCAL = MC.NUMERO_NOTA_FISCAL 
                                       and MV.SERIE_NOTA_FISCAL = MC.SERIE_NOTA_FISCAL 
                                        and MV.TIPO_TRANSACAO = MC.TIPO_TRANSACAO 
                                        and MV.CONTADOR = MC.CONTADOR 
                                        and VE.EMPRESA  = MV.EMPRESA 
                                        and VE.VEICULO  = MV.VEICULO    
                                        and VN.EMPRESA  = VE.EMPRESA_VENDEDOR_VEICULO 
                                        and VN.REVENDA  = VE.REVENDA_VENDEDOR_VEICULO  
                                        and VN.VENDEDOR = VE.VENDEDOR_VEICULO), FP.VENDEDOR) NomeVendedor 

                                from OFI_FICHA_PROPRIETARIO FP, OFI_FICHA_SEGUIMENTO FS, VEI_MODELO MO, VEI_FAMILIA FA 
                               where FP.CLIENTE = :Cliente
                                  and FS.CHASSI = FP.CHASSI    
                                  and MO.EMPRESA = FS.EMPRESA     
                                  and MO.MODELO  = FS.MODELO     
                                  and FA.EMPRESA = MO.EMPRESA    
                                  and FA.FAMILIA = MO.FAMILIA    ";

                // A non-empty EmpresaRevenda replaces the single company/revenda filter. The
                // helper returns both the clause and the parameter object, so command must be
                // reassigned, or the query would miss the parameters the clause adds.
                if (!string.IsNullOrEmpty(model.EmpresaRevenda))
                {
                    // The filter applies to the follow-up sheet's company and revenda (fs), not to
                    // the vehicle table.
                    Utils.Model.SqlEmpresaRevendaResult sqlTemp = Utils.CNPComponentes.CNPUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "fs.empresa", "fs.revenda", command);
                    sql += $" AND ({sqlTemp.Command}) ";
                    command = sqlTemp.Parameter;
                }
                else
                {
                    // Without a list, both Empresa and Revenda must be present on the request to
                    // bind.
                    sql += @" and   fs.EMPRESA = :Empresa
                              and   fs.REVENDA = :Revenda ";
                }

                // Positions 1 and 2 are the Empresa and Revenda columns, so rows are grouped by
                // company and revenda and then ordered by sale date.
                sql += " order by 1 , 2 , FS.DTA_VENDA  ";

                List<ReturnMostraVeiculos> result = DbContext.ObterLista<ReturnMostraVeiculos>(sql, command, transaction: null);
                // Any value other than "S", including null, keeps only rows where the client is
                // the current owner. This filter runs in memory after the query, not in SQL.
                if (model.TodosVeiculos != "S")
                {
                    result = result.Where(x => x.ProprietarioAtual == "S").ToList();
                }
                return result;
            }
            return new List<ReturnMostraVeiculos>();
        }

        /// <summary>
        /// Unlike ObterDadosVeiculo, this version checks its inputs first. It also adds fuel and
        /// colour code, and it has no colour or package join.
        /// </summary>
        public VeiculoModel BuscaDadosVeiculo(int empresa, string veiculo)
        {
            // Zero is treated as "no company" and rejected with code 412.
            if (empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }

            // Null, empty or whitespace-only codes are rejected before any query runs.
            if (string.IsNullOrWhiteSpace(veiculo))
            {
                throw new BeltaroException("Nenhum veículo informado!", null, 412);
            }

            // Inner joins to the model and follow-up sheet tables mean a vehicle without either
            // produces no row. The company is written into the text and the vehicle code is bound
            // as :veiculo.
            var sql = $@"SELECT  
		                            v.veiculo AS veiculo,
                                    fs.ano_fabricacao AS anoFabricacao,
                                    fs.ano_modelo AS anoModelo,
                                    v.cor AS cor,
                                    v.novo_usado AS novoUsado,
                                    v.modelo AS modelo,
                                    fs.combustivel AS combustivel,
                                    vm.des_modelo AS desModelo
                            FROM    
		                            vei_veiculo v
                            INNER JOIN 
		                            vei_modelo vm
                            ON      
		                            vm.modelo = v.modelo
                            AND     
		                            vm.empresa = v.empresa
                            INNER JOIN 
		                            ofi_ficha_seguimento fs
                            ON      
		                            fs.chassi = v.chassi
                            WHERE   
		                            v.veiculo = :veiculo
                            AND     
		                            v.empresa = {empresa}";

            return DbContext.Obter<VeiculoModel>(sql, new { veiculo = veiculo });
        }


        /// <summary>
        /// Returns the three fixed vehicle types C, P and T in that order.
        /// </summary>
        public List<TipoVeiculoSelecaoModel> ObterTipoVeiculo(bool adicionarNull = false)
        {
            List<TipoVeiculoSelecaoModel> listaTipoVeiculo = new();
            listaTipoVeiculo.Add(new TipoVeiculoSelecaoModel { Codigo = "C", Descricao = "Comercial" });
            listaTipoVeiculo.Add(new TipoVeiculoSelecaoModel { Codigo = "P", Descricao = "Passeio" });
            listaTipoVeiculo.Add(new TipoVeiculoSelecaoModel { Codigo = "T", Descricao = "Táxi" });

            // When requested, an entry with null code and description is added last, after the
            // three types.
            if (adicionarNull)
            {
                listaTipoVeiculo.Add(new TipoVeiculoSelecaoModel { Codigo = null, Descricao = null });
            }

            return listaTipoVeiculo;
        }

        /// <summary>
        /// Returns only the chassis column for one vehicle in a company. The optional transaction
        /// is passed to the scalar read.
        /// </summary>
        public string BuscarChassi(int empresa, string veiculo, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT
                                   CHASSI
                               FROM
                                   VEI_VEICULO
                               WHERE
                                   EMPRESA = {empresa}
                                   AND VEICULO = :veiculo";

            return DbContext.ObterScalar<string>(sql, new { veiculo = veiculo }, transaction);
        }

        /// <summary>
        /// Also requires the vehicle's origin revenda (REVENDA_ORIGEM) to match. A vehicle that
        /// exists in the company but came from another revenda returns false.
        /// </summary>
        public bool ExisteVeiculo(int empresa, int revenda, string veiculo)
        {
            string sql = @"select VEICULO
                     from VEI_VEICULO
                    where EMPRESA = :empresa AND
                          REVENDA_ORIGEM = :revenda AND
                          VEICULO = :veiculo";
            var existe = DbContext.ExecuteScalar<string>(sql, new { empresa = empresa, revenda = revenda, veiculo = veiculo });
            // The result is true only when the scalar is a non-empty string; a null or empty
            // result counts as absent.
            return string.IsNullOrEmpty(existe) ? false : true;
        }

        /// <summary>
        /// Checks by company and code only, with no revenda condition and no transaction, using the
        /// same non-empty test as the other overload.
        /// </summary>
        public bool ExisteVeiculo(int empresa, string veiculo)
        {
            string sql = @"select VEICULO
                          from VEI_VEICULO
                         where EMPRESA = :empresa AND                        
                               VEICULO = :veiculo";
            var existe = DbContext.ExecuteScalar<string>(sql, new { empresa = empresa, veiculo = veiculo });

            return string.IsNullOrEmpty(existe) ? false : true;
        }

        /// <summary>
        /// Looks up a vehicle's model description for the other-expenses flow. The result is never
        /// empty: when nothing matches, it falls back to a row that echoes the requested code.
        /// </summary>
        public List<ConsultaVeiculoOutrasDespesasResult> ConsultaVeiculoOutrasDespesas(ConsultaVeiculoOutrasDespesasRequest model)
        {
            ExpandoObject command = Utils.CNPComponentes.CNPUtils.GetExpandibleObject(model);
            // The join to VEI_SITUACAO requires the vehicle's situation to exist for its company,
            // even though no situation column is selected.
            var sql = @"select VE.VEICULO Veiculo, MO.DES_MODELO DesModelo
                     from VEI_VEICULO VE, VEI_MODELO MO, VEI_SITUACAO VS
                    where VE.EMPRESA  = MO.EMPRESA
                      and VE.MODELO   = MO.MODELO
                      and VE.VEICULO  = :Veiculo
                      and VS.EMPRESA  = VE.EMPRESA
                      and VS.SITUACAO = VE.SITUACAO";

            // Unlike MostraVeiculos, there is no fallback filter here: without EmpresaRevenda the
            // lookup runs across all companies.
            if (!string.IsNullOrEmpty(model.EmpresaRevenda))
            {
                // Here the revenda column is the vehicle's origin revenda, not a follow-up sheet
                // column.
                Utils.Model.SqlEmpresaRevendaResult sqlTemp = Utils.CNPComponentes.CNPUtils.GetSqlInClauseEmpresaRevenda(model.EmpresaRevenda, "VE.EMPRESA", "VE.REVENDA_ORIGEM", command);
                sql += $" AND ({sqlTemp.Command})";
                command = sqlTemp.Parameter;
            }

            var listOutrasDespesasVeiculo = DbContext.ObterLista<ConsultaVeiculoOutrasDespesasResult>(sql, command, transaction: null);

            // A null or empty result becomes a single row with the requested Veiculo and a null
            // DesModelo. Callers can treat a null DesModelo as "not found" instead of checking for
            // an empty list.
            if (listOutrasDespesasVeiculo == null || listOutrasDespesasVeiculo.Count == 0)
            {
                listOutrasDespesasVeiculo = new List<ConsultaVeiculoOutrasDespesasResult>();
                listOutrasDespesasVeiculo.Add(new ConsultaVeiculoOutrasDespesasResult()
                {
                    Veiculo = model.Veiculo,
                    DesModelo = null
                });
            }

            return listOutrasDespesasVeiculo;
        }
    }
}
