using System;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using Shared;

namespace AgileTimeTrackingCore
{
    public static class DAL
    {
        static SqliteConnection? connection;

        /// <summary>
        /// Opens the per-user database, creating it first if it does not exist. The file name and
        /// key both come from native calls keyed on the stored user id, so a different user id
        /// opens a different file with a different key.
        /// </summary>
        public static void Connect()
        {
            string databasePath = System.IO.Path.Combine(SharedCode.GetUserAppPath(), Support.GetString(NativeCalls.GetDbName(Support.GetPointer(Properties.Settings.Default.UserId))));
            // Foreign keys are switched on for every connection, so inserts into Task, TaskImage
            // and Skill must refer to rows that already exist.
            string sConnectionString = $"Data Source = {databasePath}; foreign keys=True;";
            string password = Support.GetString(NativeCalls.GetDbPassword(Support.GetPointer(Properties.Settings.Default.UserId)));
            // On first run a bundled template is copied to the user's folder and then encrypted in
            // place. This must happen before the keyed open below, which cannot read an
            // unencrypted file.
            if (!System.IO.File.Exists(databasePath))
            {
                System.IO.File.Copy(
                    System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets"), "virtual.sys"),
                    databasePath
                );
                // This is given the connection string without a password, because the copied
                // template is still plain at this point.
                EncryptToMicrosoft(sConnectionString, password);
            }

            // Open the database by default in write mode
            var cb = new SqliteConnectionStringBuilder(sConnectionString)
            {
                Mode = SqliteOpenMode.ReadWrite,
                Password = password
            };
            sConnectionString = cb.ToString();
            connection = new SqliteConnection(sConnectionString);
            connection.Open();
            // Every connect compacts the file, so start-up time grows with the size of the
            // database.
            Vacuum();
        }

        public static void Vacuum()
        {
            using (var command = new SqliteCommand("vacuum;", connection))
                command.ExecuteNonQuery();
        }

        public static List<Department> GetDepartments()
        {
            List<Department> departments = [];
            using (var command = new SqliteCommand("SELECT * FROM Department ORDER BY Id", connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Department department = new Department((int)reader.GetInt64(0), reader.GetString(1));
                        departments.Add(department);
                    }
                }
            }
            return departments;
        }

        public static List<Project> GetProjects()
        {
            List<Project> projects = [];
            using (var command = new SqliteCommand("SELECT * FROM Project", connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Project project = new(reader.GetInt64(0), reader.GetString(1));
                        projects.Add(project);
                    }
                }
            }
            return projects;
        }

        /// <summary>
        /// Passing a null projectId returns the skills for every project. Otherwise only that
        /// project's skills with the given transfer flag are returned.
        /// </summary>
        public static List<Skill> GetSkills(bool isTransfer, long? projectId=null)
        {
            List<Skill> skills = [];
            // The flag is written into the SQL as the literal True or False, which SQLite reads as
            // 1 or 0.
            string sTransfer=isTransfer ? "True" : "False";
            string sProject = projectId == null ? "" : " AND idProject=" + projectId.Value.ToString();

            using (var command = new SqliteCommand($"SELECT * FROM Skill WHERE isTransfer={sTransfer}{sProject}", connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Skill skill = new ()
                        {
                            Id = reader.GetInt64(0),
                            Subject = reader.GetString(1),
                            idProject = reader.GetInt64(3)
                        };
                        skills.Add(skill);
                    }
                }
            }
            return skills;
        }

        /// <summary>
        /// Adds a manual entry that is already complete (Completed=1, IsManual=1), so
        /// GetPendingTasks picks it up straight away. The return value is the new row id.
        /// </summary>
        public static long AddManualTask(Project project, TaskType tasktype, DateTime start, long duration, string? memo, Skill? skill)
        {
            using (var command = new SqliteCommand("INSERT INTO Task (TaskType, Id_Project, Memo, TaskGuid, Start, Duration, Completed, Id_Skill, IsManual) VALUES(@tasktype, @id_project, @memo, @taskguid, @start, @duration, 1, @id_skill, 1)", connection))
            {
                command.Prepare();
                command.Parameters.AddWithValue("@tasktype", tasktype.Id);
                command.Parameters.AddWithValue("@id_project", project.Id);
                command.Parameters.AddWithValue("@memo", (object?)memo?? DBNull.Value);
                command.Parameters.AddWithValue("@taskguid", Guid.NewGuid().ToString());
                // Start is stored as UTC ticks. For example, a local 09:00 at UTC+2 is stored as
                // the ticks for 07:00 UTC, and the readers turn it back into local time.
                command.Parameters.AddWithValue("@start", start.ToUniversalTime().Ticks);
                command.Parameters.AddWithValue("@duration", duration);
                command.Parameters.AddWithValue("@id_skill", skill==null ? DBNull.Value : skill.Id);
                command.ExecuteNonQuery();
                // last_insert_rowid is tracked per connection. It is correct here only because
                // every insert goes through the single shared connection and nothing else inserts
                // in between.
                return GetLastId();
            }
        }

        public static long AddLeave(TaskType tasktype, DateTime start, DateTime finish, string? memo)
        {
            using (var command = new SqliteCommand("INSERT INTO Leave (Start, Finish, TaskType, Memo, TaskGuid) VALUES(@start, @finish, @tasktype, @memo, @taskguid)", connection))
            {
                command.Prepare();
                command.Parameters.AddWithValue("@tasktype", tasktype.Id);
                command.Parameters.AddWithValue("@start", start.ToUniversalTime().Ticks);
                command.Parameters.AddWithValue("@finish", finish.ToUniversalTime().Ticks);
                command.Parameters.AddWithValue("@memo", (object?)memo?? DBNull.Value);
                command.Parameters.AddWithValue("@taskguid", Guid.NewGuid().ToString());
                command.ExecuteNonQuery();
                return GetLastId();
            }
        }

        /// <summary>
        /// Starts a live task with Duration 0 and Completed 0. EndTask later fills in the duration
        /// and marks it complete. Until then it is not pending, and DeleteUncompletedTasks will
        /// remove it.
        /// </summary>
        public static long BeginTask(Project project, TaskType tasktype, string? memo, Skill? skill)
        {
            using (var command = new SqliteCommand("INSERT INTO Task (TaskType, Id_Project, Memo, TaskGuid, Start, Duration, Completed, Id_Skill, IsManual) VALUES(@tasktype, @id_project, @memo, @taskguid, @start, 0, 0, @id_skill, 0)", connection))
            {
                command.Prepare();
                command.Parameters.AddWithValue("@tasktype", tasktype.Id);
                command.Parameters.AddWithValue("@id_project", project.Id);
                command.Parameters.AddWithValue("@memo", (object?)memo ?? DBNull.Value);
                command.Parameters.AddWithValue("@taskguid", Guid.NewGuid().ToString());
                // UtcNow is used so the stored value is UTC ticks, like the Start of manual
                // entries.
                command.Parameters.AddWithValue("@start", DateTimeOffset.UtcNow.Ticks);
                command.Parameters.AddWithValue("@id_skill", skill == null ? DBNull.Value : skill.Id);
                command.ExecuteNonQuery();
                return GetLastId();
            }
        }

        /// <summary>
        /// Rewrites the plain database at the path in the connection string as an encrypted copy
        /// under the same name. sqlcipher_export copies the schema and data into the attached keyed
        /// database.
        /// </summary>
        static void EncryptToMicrosoft(string connectionString, string password)
        {
            // Sqlite DB file location from connection string
            string source = new SqliteConnectionStringBuilder(connectionString)["Data Source"]?.ToString() ?? "";
            string target = source + "_Temp.db";
            // Any leftover temp file is removed first, so the export starts from an empty target.
            System.IO.File.Delete(target);

            // SQL to encrypt and save into the target file
            string sqlScript = $"ATTACH DATABASE '{target.Replace("'", "''")}' AS encrypted KEY '{password.Replace("'", "''")}'; " +
                               $"SELECT sqlcipher_export('encrypted'); " +
                               $"DETACH DATABASE encrypted;";

            // Open no-password connection to the not encrypted db
            using (var noPasswordConnection = new SqliteConnection(connectionString+"; pooling=false"))
            {
                noPasswordConnection.Open();

                using (var command = new SqliteCommand(sqlScript, noPasswordConnection))
                {
                    command.ExecuteNonQuery();
                }
            }

            if (System.IO.File.Exists(source))
                System.IO.File.Delete(source);
            // The encrypted temp file takes the original name, so Connect then opens it with the
            // key.
            System.IO.File.Move(target, source);
        }

        /// <summary>
        /// Marks a task started by BeginTask as finished, which makes it visible to
        /// GetPendingTasks.
        /// </summary>
        public static void EndTask(long id, long duration)
        {
            using (var command = new SqliteCommand("UPDATE Task SET Duration=@duration, Completed=1 WHERE Id=@id", connection))
            {
                command.Parameters.AddWithValue("@duration", duration);
                command.Parameters.AddWithValue("@id", id);
                command.Prepare();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The id must be an existing Task id, because foreign keys are enforced.
        /// </summary>
        public static void AddImage(long id, byte[] image)
        {
            using (var command = new SqliteCommand("INSERT INTO TaskImage (Id_Task, Image) VALUES(@id, @image)", connection))
            {
                command.Parameters.AddWithValue("@id", id);
                command.Parameters.AddWithValue("@image", image);
                command.Prepare();
                command.ExecuteNonQuery();
            }
        }

        public static long GetLastId()
        {
            using (var command = new SqliteCommand("select last_insert_rowid()", connection))
                return (long)command.ExecuteScalar()!;
        }

        /// <summary>
        /// Replaces the whole department list. With an empty list the table is left empty.
        /// </summary>
        public static void RefreshDepartments(List<Department> list)
        {
            using (var command = new SqliteCommand("DELETE FROM Department", connection))
                command.ExecuteNonQuery();

            using (var command = new SqliteCommand("INSERT INTO Department(Id,Name) VALUES(@id, @name)", connection))
            {
                // One prepared statement is reused for every row. The parameters are cleared and
                // added again on each pass.
                command.Prepare();
                for (int i = 0; i < list.Count; ++i)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@id", list[i].Id);
                    command.Parameters.AddWithValue("@name", list[i].Name);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Inserts a department, or renames it if the Id already exists. The row stays in place
        /// instead of being deleted and inserted again.
        /// </summary>
        public static void Upsert(Department department)
        {
            using (var command = new SqliteCommand("INSERT INTO Department(Id,Name) VALUES(@id, @name) ON CONFLICT(Id) DO UPDATE SET Name=EXCLUDED.Name", connection))
            {
                command.Parameters.AddWithValue("@id", department.Id);
                command.Parameters.AddWithValue("@name", department.Name);
                command.ExecuteNonQuery();
            }
        }
        public static void Delete(Department department)
        {
            using (var command = new SqliteCommand($"DELETE FROM Department WHERE Id={department.Id}", connection))
                command.ExecuteNonQuery();
        }

        public static void RefreshProjects(List<Project> list)
        {
            using (var command = new SqliteCommand("DELETE FROM Project", connection))
                command.ExecuteNonQuery();

            // A null list leaves the Project table empty, because the delete has already run.
            if (list == null) return;
            using (var command = new SqliteCommand("INSERT INTO Project(Id,Name) VALUES(@id, @name)", connection))
            {
                command.Prepare();
                for (int i = 0; i < list.Count; ++i)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@id", list[i].Id);
                    command.Parameters.AddWithValue("@name", list[i].Name);
                    command.ExecuteNonQuery();
                }
            }
        }
        /// <summary>
        /// Only the skills with the same transfer flag are replaced. Skills with the other flag are
        /// kept.
        /// </summary>
        public static void RefreshSkills(List<Skill> list, bool isTransfer)
        {
            string sTransfer=isTransfer ? "True" : "False";
            using (var command = new SqliteCommand("DELETE FROM Skill WHERE isTransfer=" + sTransfer, connection))
                command.ExecuteNonQuery();

            using (var command = new SqliteCommand("INSERT INTO Skill(Id,Subject,isTransfer, idProject) VALUES(@id, @subject, @isTransfer,@idProject)", connection))
            {
                command.Prepare();
                for (int i = 0; i < list.Count; ++i)
                {
                    command.Parameters.Clear();
                    command.Parameters.AddWithValue("@id", list[i].Id);
                    command.Parameters.AddWithValue("@subject", list[i].Subject);
                    command.Parameters.AddWithValue("@isTransfer", isTransfer);
                    command.Parameters.AddWithValue("@idProject", list[i].idProject);
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns only completed tasks, both ended live tasks and manual entries. They are meant
        /// to be deleted once they have been sent on.
        /// </summary>
        internal static List<TaskEx> GetPendingTasks()
        {
            List<TaskEx> pendingtasks = [];
            using (var command = new SqliteCommand("SELECT * FROM Task WHERE Completed=1", connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns are read by position, so this relies on the Task column order: 0
                        // Id, 1 TaskType, 2 Id_Project, 3 Memo, 4 TaskGuid, 5 Start, 6 Duration, 8
                        // NumberOfImages, 9 Id_Skill, 10 IsManual.
                        TaskEx task = new TaskEx()
                        {
                            Id = reader.GetInt64(0),
                            Duration = reader.GetInt64(6),
                            Id_Project = reader.GetInt64(2),
                            Memo = reader.IsDBNull(3) ? null : reader.GetString(3),
                            NumberOfImages = reader.GetInt16(8),
                            Id_Skill = reader.IsDBNull(9) ? null: reader.GetInt64(9),
                            IsManual = reader.GetInt16(10)==1,
                            Start = new DateTimeOffset(reader.GetInt64(5), TimeSpan.Zero).ToLocalTime(),
                            TaskGuid = new Guid(reader.GetString(4)),
                            TaskType = reader.GetInt16(1)
                        };
                        pendingtasks.Add(task);
                    }
                }
            }
            return pendingtasks;
        }

        internal static List<Leave> GetPendingLeaves()
        {
            List<Leave> pendingLeaves = [];
            // Every stored leave counts as pending, because a leave has no completed flag.
            using (var command = new SqliteCommand("SELECT * FROM Leave", connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Leave columns are read by position: 0 Id, 1 Start, 2 Finish, 3 TaskType,
                        // 4 Memo, 5 TaskGuid.
                        Leave leave = new Leave()
                        {
                            Id = reader.GetInt64(0),
                            Start = new DateTimeOffset(reader.GetInt64(1), TimeSpan.Zero).ToLocalTime(),
                            Finish = new DateTimeOffset(reader.GetInt64(2), TimeSpan.Zero).ToLocalTime(),
                            TaskType = reader.GetInt16(3),
                            Memo = reader.IsDBNull(4) ? null : reader.GetString(4),
                            TaskGuid = new Guid(reader.GetString(5))
                        };
                        pendingLeaves.Add(leave);
                    }
                }
            }
            return pendingLeaves;
        }

        internal static List<TaskImageEx> GetTaskImages(long id)
        {
            List<TaskImageEx> taskImages = [];
            // Images are returned oldest first by Id. Column 2 holds the image bytes.
            using (var command = new SqliteCommand("SELECT * FROM TaskImage WHERE Id_Task=" + id.ToString() + " ORDER BY Id", connection))
            {
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TaskImageEx taskImageEx = new TaskImageEx()
                        {
                            Id = reader.GetInt64(0),
                            Image = SharedCode.GetBytes(reader, 2)
                        };
                        taskImages.Add(taskImageEx);
                    }
                }
            }
            return taskImages;
        }

        internal static void DeleteImageTask(TaskImageEx taskImageEx)
        {
            using (SqliteCommand command = new SqliteCommand("DELETE FROM TaskImage WHERE Id=" + taskImageEx.Id.ToString(), connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// With foreign keys on, deleting a task that still has images depends on the TaskImage
        /// schema, so its images are handled with DeleteImageTask.
        /// </summary>
        internal static void DeleteTask(TaskEx task)
        {
            using (SqliteCommand command = new SqliteCommand("DELETE FROM Task WHERE Id=" + task.Id.ToString(), connection))
            {
                command.ExecuteNonQuery();
            }
        }

        internal static void DeleteLeave(Leave leave)
        {
            using (SqliteCommand command = new SqliteCommand("DELETE FROM Leave WHERE Id=" + leave.Id.ToString(), connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes tasks that were started but never ended, along with any time they had recorded.
        /// </summary>
        internal static void DeleteUncompletedTasks()
        {
            using (var command = new SqliteCommand("DELETE FROM Task WHERE Completed=0", connection))
                command.ExecuteNonQuery();
        }

        public static void Close()
        {
            if (connection != null)
                connection.Close();
        }
    }
}
