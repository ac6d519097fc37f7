// Stand-in for the Pelvevan Central sign-in service (the central registry of partners, users,
// roles, solutions and access controllers), which is a network service these machines lack.
// It keeps the registry in memory, seeded from the host's configuration ("Central" section),
// and keeps what is registered afterwards in one file (see Open); it holds no user or password
// of its own and grants only what the settings or a registration made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Configuration;

namespace Pelvevan.Central
{
    /// <summary>
    /// The central registry. One store per process (<see cref="Current"/>); all members are
    /// thread-safe. Passwords are kept only as salted PBKDF2 hashes, in memory and in the file.
    /// </summary>
    public class CentralStore
    {
        private readonly object gate = new object();
        private readonly List<CentralPartner> partners = new();
        private readonly List<CentralUser> users = new();
        private readonly List<CentralSolution> solutions = new();
        private readonly List<CentralAccessController> accessControllers = new();
        private readonly List<CentralRoleLink> roleLinks = new();
        /// <summary>The file the registrations are kept in (none: memory only), see <see cref="Open"/>.</summary>
        private string file;
        /// <summary>The records held before <see cref="Open"/> (the settings' seed): not written to the file.</summary>
        private HashSet<object> seeded = new(ReferenceEqualityComparer.Instance);

        /// <summary>The store of this process.</summary>
        public static CentralStore Current { get; private set; } = new CentralStore();

        /// <summary>Replaces the store of this process with an empty one (used before seeding again).</summary>
        public static CentralStore Reset()
        {
            Current = new CentralStore();
            return Current;
        }

        /// <summary>
        /// Seeds the store from a configuration section shaped as:
        /// <code>
        /// "Central": {
        ///   "Partners": [ { "Id": "guid", "Name": "Acme", "MainPublisherId": "guid" } ],
        ///   "Users": [ { "Id": "guid", "UserName": "jan", "Password": "(from a secret setting)",
        ///                "Email": "jan@example.test", "Partner": "Acme", "Roles": [ "Partner", "PartnerOnly" ],
        ///                "Solutions": [ "Sales" ] } ]
        /// }
        /// </code>
        /// A user with "Partner" set is a partner login of that partner (a partner name that is
        /// not listed is added). A user without a password is not added. Users already known by
        /// name are left as they are. A seed is not kept in a file: it closes the file of an
        /// earlier <see cref="Open"/> until the next one.
        /// </summary>
        public void Seed(IConfiguration section)
        {
            lock (gate) file = null;
            if (section == null) return;
            foreach (var partnerSection in section.GetSection("Partners").GetChildren())
            {
                var name = partnerSection["Name"];
                if (string.IsNullOrWhiteSpace(name)) continue;
                var partner = GetOrAddPartner(name);
                if (Guid.TryParse(partnerSection["Id"], out var id)) partner.Id = id;
                if (Guid.TryParse(partnerSection["MainPublisherId"], out var publisher)) partner.MainPublisherId = publisher;
            }
            foreach (var userSection in section.GetSection("Users").GetChildren())
            {
                var userName = userSection["UserName"] ?? userSection["Name"];
                var password = userSection["Password"];
                if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrEmpty(password)) continue;
                if (FindUser(userName) != null) continue;
                var partnerName = userSection["Partner"];
                Guid? partnerId = null;
                if (!string.IsNullOrWhiteSpace(partnerName) && !bool.TryParse(partnerName, out _))
                {
                    partnerId = GetOrAddPartner(partnerName).Id;
                }
                else if (bool.TryParse(partnerName, out var isPartner) && isPartner)
                {
                    partnerId = GetOrAddPartner(userName).Id;
                }
                var user = AddUser(
                    Guid.TryParse(userSection["Id"], out var userId) ? userId : Guid.NewGuid(),
                    userName, password, userSection["Email"], null, partnerId);
                foreach (var role in userSection.GetSection("Roles").GetChildren().Select(x => x.Value).Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    AddRole(user.Id, role);
                }
                foreach (var solution in userSection.GetSection("Solutions").GetChildren().Select(x => x.Value).Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    AddRole(user.Id, solution);
                }
            }
        }

        // ---- the file ----

        /// <summary>What the file holds: the registrations, roles by user name (a seeded user's id is new at each start).</summary>
        private class Registrations
        {
            public List<CentralSolution> Solutions { get; set; } = new();
            public List<CentralAccessController> AccessControllers { get; set; } = new();
            public List<CentralUser> Users { get; set; } = new();
            public List<KeptRole> Roles { get; set; } = new();
        }

        private class KeptRole
        {
            public string UserName { get; set; }
            public string Role { get; set; }
        }

        /// <summary>
        /// Reads the registrations kept in the file <paramref name="path"/>, when it is there, into
        /// the store, and from now on keeps there every registration (solutions, access
        /// controllers, users, roles) made after what the store held before (the settings' seed,
        /// which is not written). A kept user whose name the seed already has is left out.
        /// </summary>
        public void Open(string path)
        {
            lock (gate)
            {
                seeded = new HashSet<object>(users.Concat<object>(solutions).Concat(accessControllers).Concat(roleLinks), ReferenceEqualityComparer.Instance);
                file = path;
                if (!File.Exists(path)) return;
                var kept = JsonSerializer.Deserialize<Registrations>(File.ReadAllText(path));
                solutions.AddRange(kept.Solutions.Where(x => !solutions.Any(y => y.Id == x.Id || string.Equals(y.Name, x.Name, StringComparison.OrdinalIgnoreCase))));
                accessControllers.AddRange(kept.AccessControllers.Where(x => !accessControllers.Any(y => y.Id == x.Id)));
                users.AddRange(kept.Users.Where(x => !users.Any(y => y.Id == x.Id || string.Equals(y.UserName, x.UserName, StringComparison.OrdinalIgnoreCase))));
                foreach (var role in kept.Roles)
                {
                    var user = users.FirstOrDefault(x => string.Equals(x.UserName, role.UserName, StringComparison.OrdinalIgnoreCase));
                    if (user != null && !roleLinks.Any(x => x.UserId == user.Id && x.Role == role.Role))
                        roleLinks.Add(new CentralRoleLink { Id = Guid.NewGuid(), UserId = user.Id, Role = role.Role });
                }
            }
        }

        /// <summary>Writes the registrations to the file of <see cref="Open"/> (nothing without one); callers that change a record they got call it.</summary>
        public void Save()
        {
            lock (gate)
            {
                if (file == null) return;
                var kept = new Registrations
                {
                    Solutions = solutions.Where(x => !seeded.Contains(x)).ToList(),
                    AccessControllers = accessControllers.Where(x => !seeded.Contains(x)).ToList(),
                    Users = users.Where(x => !seeded.Contains(x)).ToList(),
                    Roles = roleLinks.Where(x => !seeded.Contains(x))
                        .Select(x => new KeptRole { UserName = users.FirstOrDefault(u => u.Id == x.UserId)?.UserName, Role = x.Role }).ToList(),
                };
                File.WriteAllText(file, JsonSerializer.Serialize(kept, new JsonSerializerOptions { WriteIndented = true }));
            }
        }

        // ---- partners ----

        public CentralPartner FindPartner(Guid id)
        {
            lock (gate) return partners.FirstOrDefault(x => x.Id == id);
        }

        private CentralPartner GetOrAddPartner(string name)
        {
            lock (gate)
            {
                var partner = partners.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (partner == null)
                {
                    // Without ids from the settings a partner gets the same ones at every start
                    // (made from its name), so the solutions kept in the file stay its own.
                    partner = new CentralPartner { Id = NameGuid("partner:" + name), Name = name, MainPublisherId = NameGuid("publisher:" + name) };
                    partners.Add(partner);
                }
                return partner;
            }
        }

        private static Guid NameGuid(string text) => new Guid(SHA256.HashData(Encoding.UTF8.GetBytes(text.ToUpperInvariant()))[..16]);

        // ---- users ----

        /// <summary>Registers a user; fails when the name is taken.</summary>
        public CentralUser AddUser(Guid id, string userName, string password, string email, Guid? accessControllerId, Guid? partnerId)
        {
            if (string.IsNullOrWhiteSpace(userName)) throw new ArgumentException("A user needs a name.", nameof(userName));
            if (string.IsNullOrEmpty(password)) throw new ArgumentException("A user needs a password.", nameof(password));
            lock (gate)
            {
                if (users.Any(x => string.Equals(x.UserName, userName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new InvalidOperationException("The user name " + userName + " is already registered.");
                }
                var salt = RandomNumberGenerator.GetBytes(16);
                var user = new CentralUser
                {
                    Id = id == Guid.Empty ? Guid.NewGuid() : id,
                    UserName = userName,
                    Email = email,
                    AccessControllerId = accessControllerId,
                    PartnerId = partnerId,
                    PasswordSalt = salt,
                    PasswordHash = Hash(password, salt),
                    Active = true,
                };
                users.Add(user);
                Save();
                return user;
            }
        }

        public CentralUser FindUser(string userName)
        {
            lock (gate) return users.FirstOrDefault(x => string.Equals(x.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        public CentralUser FindUser(Guid id)
        {
            lock (gate) return users.FirstOrDefault(x => x.Id == id);
        }

        public List<CentralUser> FindUsers(Func<CentralUser, bool> predicate)
        {
            lock (gate) return users.Where(predicate).ToList();
        }

        /// <summary>The active user with this name and password, or null.</summary>
        public CentralUser ValidateUser(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || password == null) return null;
            var user = FindUser(userName);
            if (user == null || !user.Active) return null;
            var hash = Hash(password, user.PasswordSalt);
            return CryptographicOperations.FixedTimeEquals(hash, user.PasswordHash) ? user : null;
        }

        /// <summary>Links a central user to the user row of a solution's own database.</summary>
        public bool LinkUserControllerId(Guid userId, string userControllerId)
        {
            lock (gate)
            {
                var user = users.FirstOrDefault(x => x.Id == userId);
                if (user == null) return false;
                user.UserControllerId = userControllerId;
                Save();
                return true;
            }
        }

        // ---- roles ----

        /// <summary>Gives a role to a user (once).</summary>
        public void AddRole(Guid userId, string role)
        {
            lock (gate)
            {
                if (!users.Any(x => x.Id == userId)) throw new InvalidOperationException("Unknown user.");
                if (!roleLinks.Any(x => x.UserId == userId && x.Role == role))
                {
                    roleLinks.Add(new CentralRoleLink { Id = Guid.NewGuid(), UserId = userId, Role = role });
                    Save();
                }
            }
        }

        public List<string> GetRoles(Guid userId)
        {
            lock (gate) return roleLinks.Where(x => x.UserId == userId).Select(x => x.Role).ToList();
        }

        // ---- solutions ----

        public CentralSolution AddSolution(CentralSolution solution)
        {
            if (solution == null || string.IsNullOrWhiteSpace(solution.Name)) throw new ArgumentException("A solution needs a name.");
            lock (gate)
            {
                if (solutions.Any(x => x.Id == solution.Id || string.Equals(x.Name, solution.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new InvalidOperationException("The solution " + solution.Name + " is already registered.");
                }
                solutions.Add(solution);
                Save();
                return solution;
            }
        }

        public List<CentralSolution> FindSolutions(Func<CentralSolution, bool> predicate)
        {
            lock (gate) return solutions.Where(predicate).ToList();
        }

        public bool SetSolutionActive(Guid id, bool active)
        {
            lock (gate)
            {
                var solution = solutions.FirstOrDefault(x => x.Id == id);
                if (solution == null) return false;
                solution.Active = active;
                Save();
                return true;
            }
        }

        // ---- access controllers ----

        public CentralAccessController AddAccessController(CentralAccessController accessController)
        {
            if (accessController == null || string.IsNullOrWhiteSpace(accessController.Solution)) throw new ArgumentException("An access controller needs a solution.");
            lock (gate)
            {
                if (accessControllers.Any(x => x.Id == accessController.Id))
                {
                    throw new InvalidOperationException("The access controller is already registered.");
                }
                accessControllers.Add(accessController);
                Save();
                return accessController;
            }
        }

        public List<CentralAccessController> FindAccessControllers(Func<CentralAccessController, bool> predicate)
        {
            lock (gate) return accessControllers.Where(predicate).ToList();
        }

        /// <summary>Applies a change to the access controllers that match, under the store's lock; returns how many.</summary>
        public int UpdateAccessControllers(Func<CentralAccessController, bool> predicate, Action<CentralAccessController> change)
        {
            lock (gate)
            {
                var matches = accessControllers.Where(predicate).ToList();
                matches.ForEach(change);
                Save();
                return matches.Count;
            }
        }

        private static byte[] Hash(string password, byte[] salt)
            => Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 100000, HashAlgorithmName.SHA256, 32);
    }
}
