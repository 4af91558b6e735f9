-- Stand-in catalogue of company 1. The real catalogue is filled by the company's admin
-- application, which is not part of this repository. Load it into the database that the
-- site's first start created: sqlite3 src/vallevan.db < stubs/sample.sql
INSERT INTO Authors (Id, Name) VALUES (1, 'Ruskin Bond'), (2, 'Anita Desai'), (3, 'R. K. Narayan');
INSERT INTO Publishers (Id, Name) VALUES (1, 'Harbour Press'), (2, 'Lotus Books'), (3, 'Riverside House');
INSERT INTO Subjects (Id, Name) VALUES (1, 'Fiction'), (2, 'Children'), (3, 'Travel');
INSERT INTO Books (Id, Name, Description, Price, IsExclusive, AuthorId, PublisherId, SubjectId, CompanyId) VALUES
(1, 'The Blue Umbrella', 'A girl, a village and an umbrella.', 150, 1, 1, 1, 2, 1),
(2, 'Rusty Runs Away', 'A boy leaves home.', 199, 0, 1, 2, 2, 1),
(3, 'Clear Light of Day', 'A family in Old Delhi.', 350, 1, 2, 2, 1, 1),
(4, 'Fire on the Mountain', 'A house in the hills.', 299, 0, 2, 3, 1, 1),
(5, 'Malgudi Days', 'Stories of a small town.', 250, 0, 3, 1, 1, 1),
(6, 'Rain in the Mountains', 'Notes from the hills.', 275, 1, 1, 3, 3, 1);
