/*
 * Builds two PDF reports of tools lent to mechanics that are not yet fully returned, each row
 * holding the lent quantity, the returned quantity and the balance. Each class replaces its
 * dataset on every GeraRelatorio call and then fills it in a fixed order: a one-row header with
 * the legal and trade names and the requesting user's name, then the rows of a single SQL query.
 * It then passes the filled dataset to RelatoriosModulo.GeraRelatorio under a fixed report name.
 * Both classes join tool movements to mechanics and tools and add the same optional filters. The
 * second class also reads a footer text and builds, in SQL that differs between SQL Server and
 * Oracle, a formatted movement date and the number of days the tool has been held.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class RelatorioDevolucoesPendentesFerramentasModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelDevolucoesPendentesFerramentas";

        RelDevolucoesPendentesFerramentasDS DataSet;

        public RelatorioDevolucoesPendentesFerramentasModulo() : this(null) { }

        public RelatorioDevolucoesPendentesFerramentasModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            DataSet = new RelDevolucoesPendentesFerramentasDS();
        }

        public byte[] GeraRelatorio(RequestRelDevolucoesPendentesModel request)
        {
            // A fresh dataset is created on each call, so rows inserted by an earlier report on
            // the same instance don't leak into this one; the dataset built by the constructor is
            // replaced here.
            DataSet = new RelDevolucoesPendentesFerramentasDS();
            // The header table is filled before the data rows, and both must be filled before
            // rendering.
            PopulaDataSetDadosIniciais(request.Empresa, request.Revenda, request.Usuario);
            PopulaDataSet(request);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSetDadosIniciais(int empresa, int revenda, int usuario)
        {
            var dadosIniciais = new DadosIniciaisRelatoriosModel();
            dadosIniciais.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(empresa, revenda);
            dadosIniciais.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(empresa, revenda);
            dadosIniciais.UserName = new GerUsuarioModulo().ObterNomeUsuario(usuario);

            GerenciadorDataSet.Insere(DataSet.DadosIniciais, dadosIniciais);
        }

        private void PopulaDataSet(RequestRelDevolucoesPendentesModel parametro)
        {
            var retorno = new List<object>();
            // Saldo is the quantity still held; for example, 5 lent with 2 returned gives 3, and a
            // movement with 5 lent and 5 returned is excluded by the last condition. The inner
            // joins drop movements whose mechanic or tool has no row for the same EMPRESA and
            // REVENDA.
            var sql = @"Select OMF.FERRAMENTA as Ferramenta, 
                               OMF.NRO_OS as NroOs, 
                               OMF.MECANICO as Mecanico,
                               OMF.QUANTIDADE as Quantidade, 
                               OMF.QTD_DEVOLVIDA as QtdDevolvida, 
                               (OMF.QUANTIDADE - OMF.QTD_DEVOLVIDA ) as Saldo,
                               OME.NOME as Nome,
                               OFE.DES_FERRAMENTA as DesFerramenta
                          from OFI_MOVIMENTO_FERRAMENTA OMF
                               inner join OFI_MECANICO OME 
                            on (OMF.MECANICO = OME.MECANICO) 
                           and (OMF.EMPRESA = OME.EMPRESA) 
                           and (OMF.REVENDA = OME.REVENDA)
                               inner join OFI_FERRAMENTA OFE 
                            on (OMF.EMPRESA = OFE.EMPRESA) 
                           and (OMF.REVENDA = OFE.REVENDA) 
                           and (OMF.FERRAMENTA = OFE.FERRAMENTA)
                         where OMF.EMPRESA = :Empresa
                           and OMF.REVENDA = :Revenda
                           and OMF.QTD_DEVOLVIDA < OMF.QUANTIDADE";

            // ImprimirTodas must hold a value, because reading Value on an empty nullable bool
            // throws. When it is true, the tool and mechanic filters are ignored even if they are
            // set.
            if (parametro.ImprimirTodas.Value == false)
            {
                if (!String.IsNullOrEmpty(parametro.Ferramenta))
                {
                    // Turns the tool code into an upper-case prefix pattern, so "ab" becomes "AB%"
                    // and matches every code that starts with AB. The change is written back into
                    // the caller's request object.
                    parametro.Ferramenta += "%";
                    parametro.Ferramenta = parametro.Ferramenta.ToUpper();
                    sql += " and OMF.FERRAMENTA like :Ferramenta";
                }

                // A mechanic of zero or less means that no mechanic filter is applied.
                if (parametro.Mecanico > 0)
                {
                    sql += " and OMF.MECANICO = :Mecanico";
                }
            }
            
            sql += " order by OMF.FERRAMENTA, OME.NOME";

            // All four values are always bound, even when the SQL doesn't reference Ferramenta or
            // Mecanico.
            var dados = DbContext.ObterLista<DadosRelDevolucoesPendentesModel>(sql, 
                new
                {
                    parametro.Empresa,
                    parametro.Revenda,
                    parametro.Ferramenta,
                    parametro.Mecanico
                });

            // The typed rows are copied into a list of object so that Insere receives an object
            // array.
            foreach (var item in dados) 
            { 
                retorno.Add(item);
            }
            GerenciadorDataSet.Insere(DataSet.DevolucoesPendentesFerramentas, retorno.ToArray());
        }

    }

    public class RelatorioFerramentasAlocadasModulo : BaseModulo
    {
        private const string NOME_RELATORIO = "RelFerramentasAlocadas";

        RelFerramentasAlocadasDS DataSet;

        public RelatorioFerramentasAlocadasModulo() : this(null) { }

        public RelatorioFerramentasAlocadasModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            DataSet = new RelFerramentasAlocadasDS();
        }

        /// <summary>
        /// Takes the same request model as the pending-returns report, with the same filter rules.
        /// </summary>
        public byte[] GeraRelatorio(RequestRelDevolucoesPendentesModel request)
        {
            DataSet = new RelFerramentasAlocadasDS();
            PopulaDataSetDadosIniciais(request.Empresa, request.Revenda, request.Usuario);
            PopulaDataSet(request);

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSetDadosIniciais(int empresa, int revenda, int usuario)
        {
            var dadosIniciais = new DadosIniciaisRelatoriosModel();
            dadosIniciais.RazaoSocial = new GerRevendaModulo().RetornaRazaoSocial(empresa, revenda);
            dadosIniciais.NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(empresa, revenda);
            dadosIniciais.UserName = new GerUsuarioModulo().ObterNomeUsuario(usuario);

            // The footer text is read per EMPRESA and REVENDA from OFI_PARAMETRO and stored in the
            // header row.
            var sql = @"Select TEXTO_RODAPE_REL_FER_ALOC from OFI_PARAMETRO
                         where EMPRESA = :empresa
                           and REVENDA = :revenda";
            dadosIniciais.TextoRodape = DbContext.ObterScalar<string>(sql, new { empresa, revenda });

            GerenciadorDataSet.Insere(DataSet.DadosIniciais, dadosIniciais);
        }

        private void PopulaDataSet(RequestRelDevolucoesPendentesModel parametro)
        {
            var retorno = new List<object>();
            // The movement date is formatted as day/month/year with a 24-hour hour and minute
            // inside the database, using FORMAT on SQL Server and TO_CHAR otherwise.
            var dataMovimento = (DbContext.IsSqlServer()) ? " FORMAT(OMF.DTA_MOVIMENTO, 'dd/MM/yyyy HH:mm') " :
                                                            " TO_CHAR(OMF.DTA_MOVIMENTO, 'dd/MM/yyyy hh24:mi') ";

            // DiasPoder counts whole days from the movement to the application server's current
            // date, which CNPUtils.DataPSql renders as a literal for the matching dialect. On the
            // Oracle branch, the time part of the movement is removed through to_char and to_date
            // before subtracting, so the result matches the whole-day count of datediff.
            var diasPraPoder = (DbContext.IsSqlServer()) ? " (datediff(day,OMF.DTA_MOVIMENTO, " + CNPUtils.DataPSql(DateTime.Now, "SQLSERVER") + " )) " : 
                                                           " (" + CNPUtils.DataPSql(DateTime.Now, "ORACLE") + " - to_date(to_char(OMF.DTA_MOVIMENTO,'DD/MM/YYYY'),'DD/MM/YYYY')) ";

            // The date and days fragments are interpolated as SQL text, while Empresa, Revenda,
            // Ferramenta and Mecanico stay bound parameters.
            var sql = @$"Select OMF.FERRAMENTA as Ferramenta, 
                                OMF.NRO_OS as NroOs, 
                                OMF.MECANICO as Mecanico,
                                OMF.QUANTIDADE as Quantidade, 
                                OMF.QTD_DEVOLVIDA as QtdDevolvida,
                                (OMF.QUANTIDADE - OMF.QTD_DEVOLVIDA ) as Saldo,
                                {dataMovimento} as DtaMovimento, 
                                OME.NOME as Nome,
                                OFE.DES_FERRAMENTA as DesFerramenta,
                                {diasPraPoder} as DiasPoder
                          from  OFI_MOVIMENTO_FERRAMENTA OMF
                                inner join OFI_MECANICO OME 
                            on (OMF.MECANICO = OME.MECANICO) 
                           and (OMF.EMPRESA = OME.EMPRESA) 
                           and (OMF.REVENDA = OME.REVENDA)
                               inner join OFI_FERRAMENTA OFE 
                            on (OMF.EMPRESA = OFE.EMPRESA) 
                           and (OMF.REVENDA = OFE.REVENDA) 
                           and (OMF.FERRAMENTA = OFE.FERRAMENTA)
                         where OMF.EMPRESA = :Empresa
                           and OMF.REVENDA = :Revenda
                           and OMF.QTD_DEVOLVIDA < OMF.QUANTIDADE";


            if (parametro.ImprimirTodas.Value == false) 
            {
                if (!String.IsNullOrEmpty(parametro.Ferramenta))
                {
                    parametro.Ferramenta += "%";
                    parametro.Ferramenta = parametro.Ferramenta.ToUpper();
                    sql += " and OMF.FERRAMENTA like :Ferramenta";
                }

                if (parametro.Mecanico > 0)
                {
                    sql += " and OMF.MECANICO = :Mecanico";
                }
            }

            

            // Rows are grouped by mechanic name and then by tool, the reverse of the
            // pending-returns report, which orders by tool first.
            sql += " order by OME.NOME, OMF.FERRAMENTA";

            var dados = DbContext.ObterLista<DadosRelFerramentasAlocadas>(sql,
                  new
                  {
                      parametro.Empresa,
                      parametro.Revenda,
                      parametro.Ferramenta,
                      parametro.Mecanico
                  });

            foreach (var item in dados) 
            { 
                retorno.Add(item);
            }

            // All rows go into the FerramentasAlocadas table in a single insert after the query
            // has been fully enumerated.
            GerenciadorDataSet.Insere(DataSet.FerramentasAlocadas, retorno.ToArray());
        }
    }
}
