-- Sample rows for a local run of the program as club 43013: the programmes it takes part in.
INSERT INTO "Mandant" ("Name", "OrderId", "Acceptance", "Dgv")
VALUES ('KüstenCard', 0, 23701002, 43013), ('GardeVex Card', 0, 43636301, 43013);
