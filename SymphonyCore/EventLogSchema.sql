-- Tables of Symphony.Core.Diagnostics.EventLog (PostgreSQL). The INSERTs name no columns: keep the order.
CREATE TABLE IF NOT EXISTS public."EventType" ("Key" text PRIMARY KEY, "Description" text);
CREATE TABLE IF NOT EXISTS public."Event" ("NextId" bigserial PRIMARY KEY, "Type" text NOT NULL REFERENCES public."EventType" ("Key"),
    "Level" integer NOT NULL, "EventDate" timestamp NOT NULL, "Source" text, "Description" text);
CREATE TABLE IF NOT EXISTS public."EventInfo" ("NextId" bigint REFERENCES public."Event" ("NextId"), "Type" text, "Level" integer,
    "Sequence" integer, "Description" text, PRIMARY KEY ("NextId", "Sequence"));
