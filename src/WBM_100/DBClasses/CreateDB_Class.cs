/*
 * Sets up the application's PostgreSQL store in two calls. CreateDatabae connects through the
 * "PostgreDatabaseStr" connection string and creates a database named by the BD_NAME app setting.
 * CreateTables then connects through "PostgreConnectionStr", creates seventeen tables and inserts
 * one seed row into ten of them. That database must already exist when CreateTables is called.
 * Both methods return "Success"; CreateDatabae turns any exception into its message, while
 * CreateTables lets exceptions reach the caller.
 */
using System;
using System.Configuration;
using Npgsql;
using System.Windows.Forms;

namespace WBM_100.DBClasses
{
    class CreateDB_Class
    {
        #region Variable Decleration
      
        /// <summary>
        /// Read once when the class is first used. If the entry is missing, this is null and
        /// CreateTables throws at its first line.
        /// </summary>
        static ConnectionStringSettings ConString = ConfigurationManager.ConnectionStrings["PostgreConnectionStr"];
        /// <summary>
        /// Shared by the class; each CreateTables call replaces it with a new connection.
        /// </summary>
        private static NpgsqlConnection _conn;
        #endregion

        public static string CreateDatabae()
        {
            NpgsqlConnection conn = null;
            try
            {
                // A missing entry leaves conSets null, so the next lines throw, and the catch
                // returns that message.
                ConnectionStringSettings conSets = ConfigurationManager.ConnectionStrings["PostgreDatabaseStr"];
                string BDName = ConfigurationManager.AppSettings["BD_NAME"];
                string Strcon = conSets.ConnectionString;

                conn = new NpgsqlConnection(Strcon);

                // Doubling embedded quotes lets the name sit inside a quoted identifier, so a"b
                // becomes "a""b". The null check keeps Replace from throwing when the setting is
                // absent.
                string safeName = (BDName ?? string.Empty).Replace("\"", "\"\"");
                // Quoting keeps the name's case, where PostgreSQL would fold an unquoted name to
                // lowercase. CONNECTION LIMIT -1 means no limit. If the database already exists,
                // the command fails and its message is returned.
                NpgsqlCommand cmd = new NpgsqlCommand("CREATE DATABASE \"" + safeName + "\" WITH OWNER = \"postgres\" ENCODING = 'UTF8' CONNECTION LIMIT = -1;", conn);

                conn.Open();
                cmd.ExecuteNonQuery();
                conn.Close();

                return "Success";
            }
            catch (Exception ex)
            {
                // Callers tell success from failure only by comparing the result with "Success".
                return ex.Message;
            }
            finally
            {
                // Runs on every path, so the connection is also closed when Open or
                // ExecuteNonQuery throws.
                if (conn != null) conn.Close();
            }
        }

        /// <summary>
        /// Runs every statement on one connection with no transaction and no IF NOT EXISTS. A
        /// second run throws at the first CREATE TABLE, and tables made before any failure remain.
        /// </summary>
        public static string CreateTables()
        {
            string ConStr = ConString.ConnectionString;

            _conn = new NpgsqlConnection(ConStr);

            NpgsqlCommand objCmd = _conn.CreateCommand();
            _conn.Open();

            #region Create Tables if not Exist
            // Create Tables
            string query = "CREATE TABLE tbl_wmntdata(txn_no integer PRIMARY KEY,wtype text,weight1 integer,mchar1 text,date1 date,time1 text,weight2 integer,mchar2 text, date2 date,time2 text,charge1 integer,charge2 integer,entry1 text,entry2 text,entry3 text,entry4 text,entry5 text,entry6 text,entry7 text,entry8 text,entry9 text,entry10 text,usarname text,username2 text,syn integer,emailstatus text,image1 bytea,image2 bytea,image3 bytea,image4 bytea,image5 bytea,image6 bytea);";
            NpgsqlCommand cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "create table tbl_txnno(id SERIAL PRIMARY KEY,txn_no integer);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            // PostgreSQL casts the quoted '1' values to integer. Writing id explicitly does not
            // advance the SERIAL sequence, so a later insert that omits id would also draw 1.
            query = "INSERT INTO tbl_txnno(id,txn_no)values('1','1');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_user(id SERIAL PRIMARY KEY,name text,password text,usrtype text,mobileno text,address text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();


            // The seed password is stored as the Base64 output of Encrypt under keyValue. Reading
            // it back needs Decrypt with that same key, so changing keyValue leaves this row
            // unreadable.
            string usrpwd = "admin";
            usrpwd = Classes.CryptoEngineClass.Encrypt(usrpwd, Classes.CryptoEngineClass.keyValue);

            query = "INSERT INTO tbl_user(name,password,usrtype,mobileno,address)values('admin',@usrpwd,'Admin',' ','INDORE'); ";
            cmd = new NpgsqlCommand(query, _conn);
            // The encrypted text is bound as a parameter rather than spliced into the SQL.
            cmd.Parameters.AddWithValue("@usrpwd", usrpwd);
            cmd.ExecuteNonQuery();


            query = "CREATE TABLE tbl_head_foot(id SERIAL PRIMARY KEY,head1 text,type1 text,head2 text,type2 text,head3 text,foot1 text,foot2 text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "INSERT INTO tbl_head_foot(head1,type1,head2,type2,head3,foot1,foot2)values('ABC COMPANY PVT LTD','Y','XXXXXXXXXXXXXX INDORE(M.P.)','N','CONTACT NO-xxxxxxxx','THANK YOU, VISIT AGAIN..!','');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_subtitles(id SERIAL PRIMARY KEY,max_entry integer,entry1 text,entry2 text,entry3 text,entry4 text,entry5 text,entry6 text,entry7 text,entry8 text,entry9 text,entry10 text,ent1per text,ent2per text,ent3per text,ent4per text,ent5per text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();


            query = "INSERT INTO tbl_subtitles(max_entry,entry1,entry2,entry3,entry4,entry5,entry6,entry7,entry8,entry9,entry10,ent1per,ent2per,ent3per,ent4per,ent5per)values('5','VEHICEL NO','PARTY NAME','MATERIAL','VEHICLE TYPE','SOURCE','DESTINATION','DRIVER NAME','MOBILE NO','REMARK','REMARK2','N','N','N','N','N');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();


            query = "CREATE TABLE tbl_settings(id SERIAL PRIMARY KEY,printer_type text,tarewmnt text,usepayment text,code1 text,code2 text,code3 text,code4 text,code5 text,charge_type integer,stringno text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            // charge_type is an integer column; the quoted '1' is cast by PostgreSQL.
            query = "INSERT INTO tbl_settings(printer_type,tarewmnt,usepayment,code1,code2,code3,code4,code5,charge_type,stringno)VALUES('D','N','N','Y','Y','Y','Y','Y','1','15');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_location(id SERIAL PRIMARY KEY,loccode text,locname text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "INSERT INTO tbl_location(loccode,locname)VALUES('001','INDORE');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_sms(id SERIAL PRIMARY KEY,usesms text,mobileno text,smstype text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "INSERT INTO tbl_sms(usesms,mobileno,smstype)VALUES('N','5550100000','0');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_partydetails(id SERIAL PRIMARY KEY,cname text,location text,name text,mobile text,email text,lickey text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "INSERT INTO tbl_partydetails(cname,location,name,mobile,email,lickey)VALUES('','','','','','');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_email(id SERIAL PRIMARY KEY,usemail text,emaiid text,sendmail text,emailprovider text,smtpemailid text,smtpEmailpwd text,ticket text,report text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "INSERT INTO tbl_email(usemail,emaiid,sendmail,emailprovider,smtpemailid,smtpEmailpwd,ticket,report)VALUES('N','reports@mail.example','1','GMAIL','sender@mail.example','12345','N','Y');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            // This table and the five code tables below are created without seed rows.
            query = "CREATE TABLE tbl_emailreportstatus(id serial PRIMARY KEY NOT NULL,ddate date,status integer)";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            // Only tbl_code1 carries the extra tarewt integer column; tbl_code2 to tbl_code5 hold
            // just id and code.
            query = "CREATE TABLE tbl_code1(id SERIAL PRIMARY KEY,code text,tarewt integer);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_code2(id SERIAL PRIMARY KEY,code text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_code3(id SERIAL PRIMARY KEY,code text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_code4(id SERIAL PRIMARY KEY,code text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "CREATE TABLE tbl_code5(id SERIAL PRIMARY KEY,code text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();
        
            query = "CREATE TABLE tbl_synserver(id SERIAL PRIMARY KEY,syn text);";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();

            query = "INSERT INTO tbl_synserver(syn)VALUES('N');";
            cmd = new NpgsqlCommand(query, _conn);
            cmd.ExecuteNonQuery();


            #endregion

            // Reached only when every statement succeeded, since any exception leaves the method
            // before this line.
            _conn.Close();
           
            return "Success";
        }
    }
}
